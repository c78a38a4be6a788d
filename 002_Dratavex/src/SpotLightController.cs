using UnityEngine;

/**
  Used to control the Aria Bunny spotlight.
**/
public class SpotlightController : MonoBehaviour {

    // Exposed Properties
    public GameObject spotlight;
    public GameObject haze;
    public SpriteRenderer spotlightSprite;
    public float duration = 0.6f;
    public bool on;
    public float startRotation;
    public float endRotation;

    protected bool animating;
    protected float startTime;

    // Called every frame
    public void Update(){
        if (animating) { Animate(); }
    }

    // Lerp the spotlight's alpha towards either 0 or 1 over time, depending on the "on" state.
    private void Animate(){
        // t runs 0 to 1 over duration; with duration 0.6 and 0.3s elapsed, t is 0.5.
        float t = Mathf.Clamp((GameTime.time - startTime)/ duration, 0, 1);
        // When turning off, the ramp is reversed so alpha fades from 1 to 0.
        if (!on){t = 1-t;}
        spotlightSprite.color = new Color(148f/255f, 1, 195f/255f, t);

        // Stops exactly at the ends, which the clamp guarantees are reached.
        if (on && t == 1f || !on && t == 0f){ animating = false; }
    }

    // Toggle on/off
    public void Toggle(){
        TurnOn(!on);
    }

    // Turn on or off and start lerping the spotlight's alpha
    public void TurnOn(bool on){
        // Repeating the same state doesn't restart the fade.
        if (this.on == on) { return; }

        this.on = on;
        startTime = GameTime.time;
        animating = true;
        // Applies the first frame right away, so there is no one-frame flash of the old alpha.
        Animate();
    }
}
