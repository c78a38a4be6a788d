/*
 * A tween driven by GameTime. startIn sets the start time, and getFrac returns progress clamped to
 * 0..1, clearing active once past the end. Because it is a struct, a copy keeps separate state.
 */
using UnityEngine;

public struct SimpleTween{
	public float startTime;
	public float duration;
	public bool active;

	public bool Tweening { get {  return (active && MyTime >= startTime); } }
	/// <summary>
	/// Also true for a tween that was never started once time is positive.
	/// </summary>
	public bool Finished { get {  return MyTime > 0 && !active; } }

	public float MyTime{ get { return GameTime.time; } }


	public SimpleTween(float Duration){
		duration = Duration;
		startTime = 0;
		active = false;
	}

	public void startIn(float delay = 0f){ 
		startTime = MyTime + delay; 
		active = true;
	}

	public float getFrac(bool flipOutput=false){
		// For example, with a start of 5, a duration of 2 and a time of 6, progress is 0.5.
		float progress = (MyTime - startTime) / duration;
		if(progress > 1){ progress=1; active = false; }
		if(progress < 0){ progress=0; }

		if(flipOutput){ return 1-progress; }
		else{ return progress; }
	}

}
