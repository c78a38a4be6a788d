/*
 * Produces a jittery 2D offset from slow noise, stepped at 24 changes per second, scaled by
 * distance and rotated toward mainDirection.
 */
using UnityEngine;

public class LayerEffectWiggle : MonoBehaviour {
    public float speed = 1;
    public float distance;
    public float seedOffset;
    [Range(0, Mathf.PI/2)]
    public float mainDirection;
    [Range(0, 1)]
    public float sideFraction = 1;
    public Vector2 getCurrentWiggleOff() {

        // Floor(time*24)/24 snaps time to 1/24-second steps, e.g. time 0.05 gives 1/24 ≈ 0.0417,
        // so the offset changes in frame-like jumps.
        float t = Mathf.Floor(GameTime.time * 24f) / 24f * speed;
        float x = Dratavex.Math.slowNoise(t + seedOffset);
        // The y sample is taken 100*speed further along the noise input, so it moves apart from x.
        float y = Dratavex.Math.slowNoise(t + seedOffset + 100 * speed);

        return new Vector2(
            Mathf.Cos(mainDirection) *  x * distance + Mathf.Sin(mainDirection) * y * distance * sideFraction,
            Mathf.Sin(mainDirection) *  x * distance + Mathf.Cos(mainDirection) * y * distance * sideFraction
        );
    }
}
