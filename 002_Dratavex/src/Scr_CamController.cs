/*
 * Holds camera shift settings. Awake falls back to the Camera on the same object, and LookAround
 * stores the input scaled by shiftFactor.
 */
using UnityEngine;

public class Scr_CamController : MonoBehaviour {
	public Camera cam;
	

	

	public float shiftFactor = 10f;
	public float distanceDamp = .3f;
	public Vector3 velocity = Vector3.one;
	public float  depthOverride = -1f;
	Vector3 basePosition;
	Vector3 shiftedAmount;
	Vector3 smoothedShiftAmount;
	Vector3 finalPosition;
	
	Coroutine prevPan, panCoroutine;
	public Vector3 PanPosition;

	void Awake () {
 		if(cam == null){cam = GetComponent<Camera>();}
	}
	
	public void LookAround(Vector2 moveBy){
		// z stays 0. For example, moveBy (0.5, -1) with shiftFactor 10 stores (5, -10, 0).
		shiftedAmount.Set(moveBy.x * shiftFactor, moveBy.y * shiftFactor, 0f);
	}
	

}
