using UnityEngine;


//notes from int, making soft noise == sin + lil bit of noise
//target fps = 12
//main axis range = vel
/// <summary>
/// Creates interpolated Wiggle (the angel). Wiggl.
/// </summary>
[ExecuteInEditMode]
public class Wiggle : MonoBehaviour
{
    public float seedOffset = 0; //unity transforms cant have a seed afaik, implment for each entity
    public int fps = 12;
    public float speed = 1; //from intear, just modifier that makes it go slower/faster.
    public float mainAxisRange = 1;
    public float sideAxisRange;
    private float curDist;
    [Range(-Mathf.PI, Mathf.PI)]public float mainAxisDirection;
    private float timeSinceUpdate;
    // Start is called before the first frame update
    void Start()
    {
        curDist = 0;
        timeSinceUpdate = 0;
    }

    // Update is called once per frame
    void Update()
    {
        // curDist walks the noise at the rate of speed; timeSinceUpdate only gates updates.
        curDist += Time.deltaTime*speed;
        timeSinceUpdate += Time.deltaTime;

        float frameTime = 1f /fps;

        // Position is stepped at fps, 12 by default, for a choppy, hand-animated look; fps 0 makes
        // frameTime infinite, and the object never moves.
        if (timeSinceUpdate < frameTime) {
            return;
        }

        // Subtracting rather than resetting keeps the average rate steady even when frames are
        // uneven.
        timeSinceUpdate -= frameTime;

        float mainAxisAmt = Dratavex.Math.slowNoise(curDist + seedOffset); //needs to be between 0-1

        // The side axis samples further along the noise, so its motion differs from the main axis.
        float sideAxisAmt = Dratavex.Math.slowNoise(curDist + seedOffset + (100 * speed)); //needs to be between 0-1

        // Main range along mainAxisDirection plus side range off it; the y term uses cos in place
        // of -sin, so it isn't a true perpendicular. z is kept.
        transform.localPosition = new Vector3(
                                              (Mathf.Cos(mainAxisDirection) * mainAxisAmt * mainAxisRange)
                                              + (Mathf.Sin(mainAxisDirection) * sideAxisAmt * sideAxisRange)
                                              ,
                                              (Mathf.Sin(mainAxisDirection) * mainAxisAmt * mainAxisRange)
                                              + (Mathf.Cos(mainAxisDirection) * sideAxisAmt * sideAxisRange),
                                              transform.localPosition.z);
    }
}
