/*
 * Positions a LineRenderer as one guide line of a quadrant grid, anchored at the bottom-left world
 * corner of this object's RectTransform. The object's name picks the direction: horizontal for A1
 * and B2, vertical for A2 and B1, each off-centre by 500 or 1000, 400 or 600. Start draws the line
 * when grid lines are enabled, otherwise it hides the line in play mode. CalculateQuadLines
 * fetches missing components itself.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Helper_QuadLines : MonoBehaviour
{
	private RectTransform rt;
	private LineRenderer lineR;
	
	void Start()
	{
		rt = GetComponent<RectTransform> ();
		lineR = GetComponent<LineRenderer>();
		
		if (Mgr_Settings.GridLines)
			CalculateQuadLines ();
		else if(Application.isPlaying)
			lineR.enabled = false;
	}
  
	
	public void CalculateQuadLines()
	{
		Vector3[] corners = new Vector3[4];

		if (rt == null)
			rt = GetComponent<RectTransform>();
		if (lineR == null)
			lineR = GetComponent<LineRenderer>();
		
		// GetWorldCorners returns bottom-left first, so corners[0] is the anchor.
		rt.GetWorldCorners (corners);     // Use world positions for everything
		if (Mgr_Settings.Instance != null && Mgr_Settings.GridLines)
		{
			// Make line renderer visible if someone turned it on with the editor open
			if (!lineR.enabled)
				lineR.enabled = true;
			
			// Any other name leaves the line's positions unchanged.
			switch (name)
			{
				case "A1":
					lineR.SetPosition (0, new Vector3(corners[0].x - 500, corners[0].y, corners[0].z));
					lineR.SetPosition (1, new Vector3(corners[0].x + 1000, corners[0].y, corners[0].z));
					break;
				case "B2":
					lineR.SetPosition (0, new Vector3(corners[0].x - 1000, corners[0].y, corners[0].z));
					lineR.SetPosition (1, new Vector3(corners[0].x + 500, corners[0].y, corners[0].z));
					break;
				case "A2":
					lineR.SetPosition (0, new Vector3(corners[0].x, corners[0].y - 600, corners[0].z));
					lineR.SetPosition (1, new Vector3(corners[0].x, corners[0].y + 400, corners[0].z));
					break;
				case "B1":
					lineR.SetPosition (0, new Vector3(corners[0].x, corners[0].y - 400, corners[0].z));
					lineR.SetPosition (1, new Vector3(corners[0].x, corners[0].y + 600, corners[0].z));
					break;
				default:
					break;
			}
		}
	}
}
