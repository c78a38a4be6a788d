/*
 * Shows a frame-rate readout on the attached Text by buffering each frame's real-time delta and,
 * about once a second, averaging the buffer, inverting it to frames per second and clearing it.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

[RequireComponent(typeof(Text))]
public class DebugFPS : MonoBehaviour {

	private Text myText;
	private List<float> myTimes;
	private float lastPrintoutTime;
	private float lastTime;
	// Use this for initialization
	void Start() {
		myText = GetComponent<Text>();
		myText.text = "...";
		myTimes = new List<float>();
		this.lastTime = this.lastPrintoutTime = Time.realtimeSinceStartup;
	}

	// Update is called once per frame
	void Update() {
		float now = Time.realtimeSinceStartup;

		// The delta is recorded before the printout check, so the list always holds at least one
		// entry when it is averaged.
		myTimes.Add(now - lastTime);
		this.lastTime = now;

		if (now - this.lastPrintoutTime > 1f) {
			this.lastPrintoutTime = now;
			float sumTime = 0f;
			foreach (float time in myTimes) {
				sumTime += time;
			}
			sumTime /= myTimes.Count;
			myTimes.Clear();
			float fps = 1f / sumTime;
			myText.text = string.Format("{0:N1} fps", fps);
		}
	}
}
