/*
 * Switches a pause tab's rounded rectangle between the selected and neutral fill and outline
 * colors; calling with no argument applies the selected colors.
 */
using UnityEngine;

public class PauseTabIcon : MonoBehaviour
{
	public Color FillColorNeutral, OutlineColorNeutral;
	public Color FillColorSelected, OutlineColorSelected;

	public RoundRectAuto myRoundRect;

	public GameObject myNotifDot;

    public void ToggleSelectedVisuals(bool isSelected = true)
    {
		if(isSelected)
        {
			myRoundRect.fillColor = FillColorSelected;
			myRoundRect.outlineColor = OutlineColorSelected;
        }
        else
        {
			myRoundRect.fillColor = FillColorNeutral;
			myRoundRect.outlineColor = OutlineColorNeutral;
		}
    }
}
