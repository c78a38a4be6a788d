using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/Simple Layout Group")]
[ExecuteAlways]
/// <summary>
/// Layout child layout elements below or next to each other.
/// </summary>
public partial class SimpleLayoutGroup : LayoutGroup
{
	[SerializeField] public bool m_ChildForceExpandWidth;
	[SerializeField] public bool m_ChildForceExpandHeight;

	[SerializeField] public bool m_ChildControlWidth;
	[SerializeField] public bool m_ChildControlHeight;

	[SerializeField] public bool m_ChildScaleWidth;
	[SerializeField] public bool m_ChildScaleHeight;

	[SerializeField] public bool m_ReverseArrangement;

	/// <summary>
	/// Whether to force the children to expand to fill additional available horizontal space.
	/// </summary>
	public bool childForceExpandWidth { get { return m_ChildForceExpandWidth; } set { m_ChildForceExpandWidth = value; } }

	/// <summary>
	/// Whether to force the children to expand to fill additional available vertical space.
	/// </summary>
	public bool childForceExpandHeight { get { return m_ChildForceExpandHeight; } set { m_ChildForceExpandHeight = value; } }

	/// <summary>
	/// Whether the layout group controls the width of its children.
	/// </summary>
	/// <remarks>
	/// If set to false then the layout group will not drive the RectTransform properties of the child and it is up to the user to ensure the child gets sized properly.
	/// </remarks>
	public bool childControlWidth { get { return m_ChildControlWidth; } set { m_ChildControlWidth = value; } }

	/// <summary>
	/// Whether the layout group controls the height of its children.
	/// </summary>
	/// <remarks>
	/// If set to false then the layout group will not drive the RectTransform properties of the child and it is up to the user to ensure the child gets sized properly.
	/// </remarks>
	public bool childControlHeight { get { return m_ChildControlHeight; } set { m_ChildControlHeight = value; } }

	/// <summary>
	/// Whether to use the childs scale in the layout calculation.
	/// </summary>
	public bool childScaleWidth { get { return m_ChildScaleWidth; } set { m_ChildScaleWidth = value; } }

	/// <summary>
	/// Whether to use the childs scale in the layout calculation.
	/// </summary>
	public bool childScaleHeight { get { return m_ChildScaleHeight; } set { m_ChildScaleHeight = value; } }

	/// <summary>
	/// Whether children should be arranged in the opposite order.
	/// </summary>
	public bool reverseArrangement { get { return m_ReverseArrangement; } set { m_ReverseArrangement = value; } }

	/// <summary>
	/// Calculate the layout element properties for this layout element along the given axis.
	/// </summary>
	/// <param name="axis">The axis to calculate for. 0 is horizontal and 1 is vertical.</param>
	/// <param name="isVertical">Is this group a vertical group?</param>
	public void CalcAlongAxis(int axis, bool isVertical)
	{
		// Padding is counted once per axis, not once per child.
		float combinedPadding = (axis == 0 ? padding.horizontal : padding.vertical);
		bool controlSize = (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight);
		bool childForceExpandSize = (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight);
		
		float totalMin = combinedPadding;
		float totalPreferred = combinedPadding;
		float totalFlexible = 0;

		// True when axis is the cross axis. With isVertical false, axis 0 is the stacking axis and
		// axis 1 the cross axis.
		bool alongOtherAxis = (isVertical ^ (axis == 1));
		for (int i = 0; i < rectChildren.Count; i++)
		{
			RectTransform child = rectChildren[i];
			float min, preferred, flexible;
			GetChildSizes(child, axis, controlSize, childForceExpandSize, out min, out preferred, out flexible);
			
			if (alongOtherAxis)
			{
				// Across the line the largest child decides the size; along it, the sizes add up.
				totalMin = Mathf.Max(min + combinedPadding, totalMin);
				totalPreferred = Mathf.Max(preferred + combinedPadding, totalPreferred);
				totalFlexible = Mathf.Max(flexible, totalFlexible);
				

			}
			else
			{
				totalMin += min;
				totalPreferred += preferred;
				totalFlexible += flexible;

			}
		}

		if (!alongOtherAxis && rectChildren.Count > 0)
		{
			// Spacing is counted once per child. Three children of preferred size 40, spacing 5
			// and padding 10 give 10 + 120 + 15 = 145.
			totalMin += (rectChildren.Count ) * spacing;
			totalPreferred += (rectChildren.Count ) * spacing;
		}

		SetLayoutInputForAxis(totalMin, totalPreferred, totalFlexible, axis);
	}

	/// <summary>
	/// Set the positions and sizes of the child layout elements for the given axis.
	/// </summary>
	/// <param name="axis">The axis to handle. 0 is horizontal and 1 is vertical.</param>
	/// <param name="isVertical">Is this group a vertical group?</param>
	public void SetChildrenAlongAxis(int axis, bool isVertical)
	{
		float size = rectTransform.rect.size[axis];
		bool controlSize = (axis == 0 ? m_ChildControlWidth : m_ChildControlHeight);
		bool childForceExpand = (axis == 0 ? m_ChildForceExpandWidth : m_ChildForceExpandHeight);
		float alignmentOnAxis = GetAlignmentOnAxis(axis);

		bool alongOtherAxis = (isVertical ^ (axis == 1));
		if (alongOtherAxis)
		{
			float innerSize = size - (axis == 0 ? padding.horizontal : padding.vertical);
			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				float min, preferred, flexible;
				GetChildSizes(child, axis, controlSize, childForceExpand, out min, out preferred, out flexible);

				// The child fills the inner size, held between its min and either the full size
				// (flexible) or its preferred size. Inner 80, min 10, preferred 50, flexible 0
				// gives 50.
				float requiredSpace = Mathf.Clamp(innerSize, min, flexible > 0 ? size : preferred);
				float startOffset = GetStartOffset(axis, requiredSpace);
				if (controlSize)
				{
					SetChildAlongAxis(child, axis, startOffset, requiredSpace);
				}
				else
				{
					// When the group does not drive size, the child keeps its own size and is
					// shifted within its cell by the alignment.
					float offsetInCell = (requiredSpace - child.sizeDelta[axis]) * alignmentOnAxis;
					SetChildAlongAxis(child, axis, startOffset + offsetInCell);
				}
			}
		}
		else
		{
			float pos = (axis == 0 ? padding.left : padding.top);
			
			
			float itemFlexibleMultiplier = 0;
			// Total preferred already includes padding and spacing, so this is the room left
			// beyond them.
			float surplusSpace = size - GetTotalPreferredSize(axis);



			if (surplusSpace > 0)
			{
				if (GetTotalFlexibleSize(axis) == 0)
				{
					// With no flexible children the whole run is shifted by the alignment instead
					// of stretched.
					pos = GetStartOffset(axis, GetTotalPreferredSize(axis) - (axis == 0 ? padding.horizontal : padding.vertical));
				}
				else if (GetTotalFlexibleSize(axis) > 0)
				{
					// A surplus of 60 over a total flexible of 3 gives each flexible unit 20
					// extra.
					itemFlexibleMultiplier = surplusSpace / GetTotalFlexibleSize(axis);
				}
			}

			float minMaxLerp = 0;
			// The guard avoids dividing by zero when min and preferred totals match. Min 100,
			// preferred 200 and size 150 give 0.5.
			if (GetTotalMinSize(axis) != GetTotalPreferredSize(axis))
				minMaxLerp = Mathf.Clamp01((size - GetTotalMinSize(axis)) / (GetTotalPreferredSize(axis) - GetTotalMinSize(axis)));

			for (int i = 0; i < rectChildren.Count; i++)
			{
				RectTransform child = rectChildren[i];
				float min, preferred, flexible;
				GetChildSizes(child, axis, controlSize, childForceExpand, out min, out preferred, out flexible);

				float childSize = Mathf.Lerp(min, preferred, minMaxLerp);
				childSize += flexible * itemFlexibleMultiplier;

				// Flexible children already take the whole surplus, so the gap stays the spacing.
				float spaceBetweenElements = spacing;


				if (controlSize)
				{
					SetChildAlongAxisInternal(child, axis, pos, childSize);
				}
				else
				{
					float offsetInCell = (childSize - child.sizeDelta[axis]) * alignmentOnAxis;
					SetChildAlongAxis(child, axis, pos + offsetInCell,childSize);
				}

				pos += childSize + spaceBetweenElements;
			}
		}
	}

	/// <summary>
	/// Get the size properties of the child layout along the given axis.
	/// </summary>
	/// <param name="axis">The axis to query. 0 is horizontal and 1 is vertical.</param>
	/// <param name="controlSize">Whether the width or height of the padding's RectTransform is driven by this layout group.</param>
	/// <param name="childForceExpand">Whether the child layout element should be forced to expand.</param>
	/// <param name="min">Output value for the minimum size of the child.</param>
	/// <param name="preferred">Output value for the preferred size of the child.</param>
	/// <param name="flexible">Output value for the flexible size of the child.</param>
	public void GetChildSizes(RectTransform child, int axis, bool controlSize, bool childForceExpand,
		out float min, out float preferred, out float flexible)
	{
		if (!controlSize)
		{
			min = child.sizeDelta[axis];
			preferred = min;
			flexible = 0;
		}
		else
		{
			// Driven children get a fixed minimum of 10 rather than their own minimum size.
			min = 10f;
			preferred = LayoutUtility.GetPreferredSize(child, axis);
			flexible = LayoutUtility.GetFlexibleSize(child, axis);
		}

		if (childForceExpand)
			flexible = Mathf.Max(flexible, 1);
	}

	public override void CalculateLayoutInputHorizontal()
	{
		// The base call gathers rectChildren, so it must run before CalcAlongAxis; the vertical
		// pass reuses that list.
		base.CalculateLayoutInputHorizontal();
		CalcAlongAxis(0, false);
	}

	public override void CalculateLayoutInputVertical()
	{
		CalcAlongAxis(1, false);
	}

	public override void SetLayoutHorizontal()
	{
		SetChildrenAlongAxis(0, false);
	}

	/// <summary>
	/// Called by the layout system to sets the vertical positions and sizes of the children.
	/// </summary>
	public override void SetLayoutVertical()
	{
		SetChildrenAlongAxis(1, false);
	}
}
