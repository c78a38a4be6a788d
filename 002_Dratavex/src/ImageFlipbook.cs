/*
 * Plays a sprite-sheet animation on a RawImage by moving its UV rect across a grid of frames, then
 * deactivates the object after the last frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageFlipbook : MonoBehaviour
{
    public float fps = 60;
    public int totalFrames;
    public int framesW;
    private int framesH;

    float startTime;

    private RawImage frameShower;

    float tileFracW;
    float tileFracH;

    private void OnEnable ()
    {
        startTime = GameTime.time;

        frameShower = GetComponent<RawImage>();

        framesH = Mathf.CeilToInt((float)totalFrames / framesW);

        tileFracW = 1f / framesW;
        tileFracH = 1f / framesH;

        Update();
    }

    private void Update()
    {
        int frame = Mathf.FloorToInt((GameTime.time - startTime) * fps);

        if (frame >= totalFrames)
        {
            gameObject.SetActive(false);
            return;
        }

        // Frames run left to right from the top row: with framesW 4 and 10 frames, framesH is 3
        // and frame 5 uses column 1 at v = 1/3.
        frameShower.uvRect = new Rect(tileFracW * (frame % framesW), tileFracH * (framesH - 1 - Mathf.FloorToInt(frame / framesW)), tileFracW, tileFracH);
    }
}
