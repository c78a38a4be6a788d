/*
 * Drives a line-drawing material on this object's UI Image, setting its _Progress and _Opacity
 * from values pushed by a parent group.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class LineDrawStroke : MonoBehaviour
{
    public float animLength = 1;
    public float startDelay = 0;
    Material myMat;
    Image myImg;
    void setup()
    {
        // A new material is made only when none exists yet, so each stroke has its own instance
        // and its progress does not leak into other images.
        bool setup = false;
        if (!myMat)
        {
            setup = true;
        }
        if (setup)
        {
            myImg = GetComponent<Image>();
            myMat = new Material(Shader.Find("Unlit/LineDrawSpriteShader"));
            myImg.material = myMat;
        }
    }

    //-1 to 3
    public void ReceiveNewTime(float parentTime)
    {
        // Maps parent time to progress clamped to 0–1, then takes its square root to ease the draw
        // out; e.g. startDelay 0.5, animLength 1 and time 0.75 give 0.25, then 0.5.
        float currentTime = (parentTime - startDelay) / animLength;
        currentTime = Mathf.Pow(Mathf.Clamp01(currentTime), 0.5f);
        setup();
        myMat.SetFloat("_Progress", currentTime);
    }

    public void ReceiveNewOpacity(float parentOpacity)
    {
        setup();
        myMat.SetFloat("_Opacity", parentOpacity);
    }
}
