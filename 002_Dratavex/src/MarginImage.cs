/*
 * Sizes and places a UI Image so its texture, scaled by textureScale, covers the visible canvas
 * area plus a margin on each side, shifted by align. Each property setter writes its field and
 * calls Refresh, which recomputes scale, size and position and then raises LayoutChanged. Within
 * this class, Refresh runs only from the setters or from outside callers; serialized values alone
 * do not trigger it.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
public class MarginImage : MonoBehaviour
{
    [SerializeField]
    Vector2 canvasVisibleDimensions;
    [SerializeField]
    float textureScale = 1;
    [SerializeField]
    float marginPixels = 8;
    [SerializeField]
    Vector2 position, align;

    public Vector2 CanvasVisibleDimensions { 
        get { return canvasVisibleDimensions; }
        set { canvasVisibleDimensions = value; Refresh(); } }

    public float TextureScale
    {
        get { return textureScale; }
        set { textureScale = value; Refresh(); }
    }
    public float MarginPixels
    {
        get { return marginPixels; }
        set { marginPixels = value; Refresh(); }
    }
    public Vector2 Position
    {
        get { return position; }
        set { position = value; Refresh(); }
    }
    public Vector2 Align
    {
        get { return align; }
        set { align = value; Refresh(); }
    }
    RectTransform myRect;
    public delegate void Notify();
    public event Notify LayoutChanged;
    public void Refresh()
    {
        if (!myRect)
        {
            myRect = GetComponent<RectTransform>();
        }
        myRect.localScale = Vector3.one * TextureScale;
        // Size is in unscaled units: dividing by TextureScale cancels the localScale, then the
        // margin is added on both sides; e.g. width 1920, scale 2 and margin 8 give 976, drawn
        // 1952 wide.
        myRect.sizeDelta = new Vector2(
            CanvasVisibleDimensions.x / TextureScale + MarginPixels*2,
            CanvasVisibleDimensions.y / TextureScale + MarginPixels*2);
        // Align moves the centre by half the visible size per unit, e.g. align.x 1 with width 1920
        // puts it 960 right of Position.
        myRect.localPosition = new Vector2(
            Position.x + CanvasVisibleDimensions.x / 2 * Align.x,
            Position.y + CanvasVisibleDimensions.y / 2 * Align.y);
        LayoutChanged?.Invoke();
    }
}
