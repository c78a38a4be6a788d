/*
 * A class version of the tween, shared by reference. startTime -1 marks a tween that was never
 * started, so Finished stays false until it has been started and has run out. limitFrameRate snaps
 * time to 1/24-second steps.
 */
using UnityEngine;

public class SimpleTweenAlt{
	public float startTime;
	public float duration;
	public bool active;

	public bool Tweening { get {  return (active && GameTime.time >= startTime); } }
	public bool Finished { get {  return duration > 0 && startTime >= 0 && !active; } }

    public bool limitFrameRate;


    public SimpleTweenAlt(float duration){
		this.duration = duration;
		this.startTime = -1;
		this.active = false;

       
	}

	public void startIn(float delay = 0f){ 
		this.startTime = GameTime.time + delay; 
		this.active = true;
	}

	public float getFrac(bool flipOutput=false){
        // for minigames on Pi
        float useTime = GameTime.time;
        if(limitFrameRate) {
            // For example, 1.05 becomes floor(25.2)/24 = 25/24, about 1.0417.
            useTime = Mathf.Floor(useTime * 24) / 24;
        }

		float progress = (useTime- startTime) / duration;
		if(progress > 1){ 
            progress=1; 
            active = false; 
        }
		if(progress < 0){ progress=0; }

		if(flipOutput){ return 1-progress; }
		else{ return progress; }
	}

}
