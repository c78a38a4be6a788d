using UnityEngine;

public partial class SimpleLayoutGroup
{
	[SerializeField] public float m_Spacing;

	/// <summary>
	/// The spacing to use between layout elements in the layout group.
	/// </summary>
	public float spacing { get { return m_Spacing; } set { m_Spacing = value; } }

	/// <summary>
	/// Places a child whose size the group drives at pos with the given size along the axis.
	/// </summary>
	void SetChildAlongAxisInternal(RectTransform child, int axis, float pos, float size)
	{
		SetChildAlongAxis(child, axis, pos, size);
	}
}
