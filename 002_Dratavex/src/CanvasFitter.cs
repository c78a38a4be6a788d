/*
 * Every frame, even in the editor, sets the sibling CanvasScaler to match height on screens wider
 * than 16:9 and to match width otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
[RequireComponent(typeof(CanvasScaler))]
[ExecuteInEditMode]
public class CanvasFitter: MonoBehaviour
{
    CanvasScaler myScaler;

    void Update()
    {
        if(!myScaler)
        {
            myScaler = GetComponent<CanvasScaler>();
        }
        myScaler.matchWidthOrHeight = (float)Screen.width / (float)Screen.height > 16.0f / 9.0f ? 1 : 0;

    }
}
