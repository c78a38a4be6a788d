/*
 * Sends one animation time and one opacity to each LineDrawStroke under this object. The stroke
 * list is gathered on first use and then kept, so strokes added afterward never receive values.
 * Start pushes the stored time and full opacity. With debugEditorAutoplay on, Update moves time
 * forward by the frame delta, and once it passes 3 it jumps back to -1, covering the -1 to 3 range
 * the strokes comment on.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LineDrawGroup : MonoBehaviour
{
    LineDrawStroke[] listeners;

    public float timeVal = 0;
    public bool debugEditorAutoplay = false;

    void setup()
    {
        if (listeners == null)
        {
            listeners = GetComponentsInChildren<LineDrawStroke>();
        }
    }

    public void setTimeVal(float newTimeVal)
    {
        timeVal = newTimeVal;
        setup();
        foreach (LineDrawStroke strokeListener in listeners)
        {
            strokeListener.ReceiveNewTime(timeVal);
        }
    }

    public void setOpacityVal(float newOpacityVal)
    {
        setup();
        foreach (LineDrawStroke strokeListener in listeners)
        {
            strokeListener.ReceiveNewOpacity(newOpacityVal);
        }
    }
    void Start()
    {
        setTimeVal(timeVal);
        setOpacityVal(1);
    }

    void Update()
    {
        if (!debugEditorAutoplay)
        {
            return;
        }
        float newTime = timeVal + Time.deltaTime;
        if (newTime > 3)
        {
            // Going back to -1 rather than 0 leaves a stretch where strokes with no start delay
            // stay at zero progress before drawing again.
            newTime = -1;
        }
        setTimeVal(newTime);
    }
}
