/*
 * Moves the object along amp times sin(GameTime.time * spd) around middle, also in the editor.
 */
using UnityEngine;

[ExecuteInEditMode]
public class autoWave : MonoBehaviour {
	public Vector3 middle = Vector3.zero;
	public Vector3 amp = Vector3.one;
	public float spd = 1f;
	public bool pixelRound = false;
	const float pixelDist = 0.01f;

	// Update is called once per frame
	void Update () {
		if(pixelRound){
			// Rounds the x and y offsets to 0.01 steps, so 0.0615 becomes 0.06; z stays at middle.
			transform.localPosition = new Vector3(middle.x + Mathf.Round( (amp.x * Mathf.Sin(GameTime.time*spd)) / pixelDist)*pixelDist, middle.y + Mathf.Round( (amp.y * Mathf.Sin(GameTime.time*spd)) / pixelDist)*pixelDist, middle.z);
		}
		else {
			transform.localPosition = middle + amp * Mathf.Sin(GameTime.time * spd);
		}
	}
}
