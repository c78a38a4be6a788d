/*
 * Maps a phone marker object's local position and scale in a view onto a position and size for the
 * phone conversation canvas. Awake removes the marker's SpriteRenderer in play mode and caches its
 * transform. NewCanvasPos and NewCanvasSize each re-read the transform first, so they reflect any
 * movement since Awake.
 */
using UnityEngine;

public class PhoneViewPosition : MonoBehaviour
{

    public static Vector2 defaultCanvasPos = new Vector2(-1135, 0);
    public static Vector2 defaultCanvasSize = new Vector2(1410, 1410);

    Vector2 phoneCanvasPosRangeX = new Vector2(-1189.7f, 1149.6f);
    Vector2 phoneViewPosRangeX = new Vector2(-327.6f, 325.5f);
    Vector2 phoneCanvasPosRangeY = new Vector2(-300f, 135.4f);
    Vector2 phoneViewPosRangeY = new Vector2(-62.9f, 58f);

    Vector2 defaultViewScale = new Vector2(203, 230.7f);

    Vector2 defaultViewPos = new Vector2(-337.32f, 0f);

    Vector2 currentViewPos;
    Vector2 currentViewScale;

    public void Awake()
    {
        // The marker sprite is destroyed only in play mode; outside play mode it is kept.
        if (Application.isPlaying)
        {
            Destroy(GetComponent<SpriteRenderer>());
        }
        GetInfo();
        
    }

    public void GetInfo()
    {
        currentViewPos = transform.localPosition;
        currentViewScale = transform.localScale;
    }

    public void ResetToLeft()                   //Reset the phone player position
    {
        transform.localScale = defaultViewScale;
        transform.localPosition = defaultViewPos;
    }

    //First, New Canvas Pos uses the current view pos to remap the canvas down
    public Vector2 NewCanvasPos()
    {
        GetInfo();
        // X and Y are mapped separately, each from its view range onto the matching canvas range.
        float xPos = Dratavex.Math.RemapClamped(currentViewPos.x, phoneViewPosRangeX.x, phoneViewPosRangeX.y, phoneCanvasPosRangeX.x, phoneCanvasPosRangeX.y);
        float yPos = Dratavex.Math.RemapClamped(currentViewPos.y, phoneViewPosRangeY.x, phoneViewPosRangeY.y, phoneCanvasPosRangeY.x, phoneCanvasPosRangeY.y);
        return new Vector2(xPos, yPos);
    }
    //New Canvas Size uses the current view size to remap the canvas size down
    public Vector2 NewCanvasSize()
    {
        GetInfo();
        // Scale is relative to the default view scale. A view at twice the default x scale (406)
        // gives a canvas width of 2 × 1410 = 2820.
        float xScale = currentViewScale.x / defaultViewScale.x;
        float yScale = currentViewScale.y / defaultViewScale.y;
        return new Vector2(defaultCanvasSize.x * xScale, defaultCanvasSize.y * yScale);
    }
}
