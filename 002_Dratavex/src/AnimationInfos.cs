/*
 * Holds inspector settings for one UI animation: the event that triggers it, which property it
 * drives, the curve and duration that shape it, and a target colour for the colour modes.
 */
using UnityEngine;

public class AnimationInfos : MonoBehaviour
{
    public enum WhenToShow
    {
        onAppear, onHover, onHOverExit, onClick, onHide, onChoose, onReject, always, onBump
    }

    public WhenToShow whenToShow;
    [Tooltip("Only for onHover But loop Doesn't work for now")]
    public bool loop;
    public enum AnimType
    {
        scale, positionX, positionY, rotationZ, color, opacity, fontColor
    }

    public AnimType animType;

    public AnimationCurve curve;

    public float duration;

    public Color goToCol;
}
