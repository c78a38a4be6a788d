/*
 * Turns an analog input axis into single steps of a bounded coordinate: each time the axis is
 * pushed past half deflection, the coordinate moves one step and is clamped to 0..axisMax.
 */
using UnityEngine;

public struct AxisCheck {
    private int currentAxisState;
    public int axisCoord;
    private int axisMax;
    private string axisId; 
    private bool flip;
    
    public AxisCheck(string myAxisId, int myAxisMax, bool myFlip) {
        axisId = myAxisId;
        axisMax = myAxisMax;
        flip = myFlip;
        
        currentAxisState = 0;
        axisCoord = 0;
    }
    
	public void Update () {
        float currentAxisValue = Scr_InputMaster.Instance.Player.GetAxis (axisId);
        if (flip) {
			currentAxisValue *= -1f;
		}
		int thisState = 0;
		if (Mathf.Abs (currentAxisValue) > .5f) {
			if (currentAxisValue > 0) {
				thisState = 1;
			} else {
				thisState = -1;
			}
			
		}
		// Only a change of state counts, so holding the stick gives one step, and the axis must
		// return to neutral or reverse before the next step.
		if (thisState != currentAxisState) {
			if(thisState != 0) {
				axisCoord += thisState;
				axisCoord = Mathf.Max (axisCoord, 0);
				axisCoord = Mathf.Min (axisCoord, axisMax);
			}
			
			currentAxisState = thisState;
		}
	}
}
