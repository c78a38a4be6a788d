/*
 * Shows a marker that swaps a dot for a plus or minus affinity badge and a name label. Setup
 * stores the marker's values and resets the dot to full size with the badge hidden. Appear picks
 * the badge by sign and runs the shared coroutine forward, and Disappear runs it in reverse. The
 * name's rest position is captured in Awake, so the label must already be laid out by then.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.Serialization;

public class AffinityMarker : MonoBehaviour
{
    [Header("UI elements")]
    public Image imgDot;
    public RectTransform affinityIndicatorRoot;
    public Image imgAffinityPlus;
    public Image imgAffinityMinus;
    public TextMeshProUGUI tmproName;

    [Header("Appearing")]
    public float appearTime = 0.1f;
    public AnimationCurve indicatorAppearCurve;
    public AnimationCurve nameAppearCurve;

    [Header("Appearing")]
    public float disappearTime = 0.05f;
    public AnimationCurve indicatorDisappearCurve;
    public AnimationCurve nameDisappearCurve;

    private float clipPercent;
    public float ClipPercent
    {
        get { return clipPercent; }
        private set { clipPercent = value; }
    }

    private bool positiveAffinity;

    public void Setup(float percent, string name, int affinityVal)
    {
        ClipPercent = percent;
        tmproName.text = name;
        // Zero and negative values both count as not positive, so they show the minus badge.
        positiveAffinity = affinityVal > 0;

        imgDot.rectTransform.localScale = Vector3.one;
        affinityIndicatorRoot.localScale = Vector3.zero;
    }

    public void Appear()
    {
        imgAffinityPlus.gameObject.SetActive(positiveAffinity);
        imgAffinityMinus.gameObject.SetActive(!positiveAffinity);
        StartCoroutine(I_Animate(true));
    }

    public void Disappear()
    {
        StartCoroutine(I_Animate(false));
    }

    /// <summary>
    /// Scales the dot and the badge in opposite directions over appearTime seconds of GameTime. For
    /// example, with appearTime 0.1, after 0.05 s along is 0.5, so both sit at half scale and the
    /// name label is just about to switch on.
    /// </summary>
    private IEnumerator I_Animate(bool isAppearing)
    {
        // intial state
        imgDot.rectTransform.localScale = isAppearing ? Vector3.one : Vector3.zero;
        tmproName.gameObject.SetActive(!isAppearing);
        affinityIndicatorRoot.localScale = isAppearing ? Vector3.zero : Vector3.one;

        AnimationCurve nameCurve = isAppearing ? nameAppearCurve : nameDisappearCurve;

        // animate
        float startTime = GameTime.time;
        float along = 0f;
        while(along < 1f)
        {
            along = (GameTime.time - startTime) / appearTime;

            imgDot.rectTransform.localScale = isAppearing ? (1 - along) * Vector3.one : along * Vector3.one;
            affinityIndicatorRoot.localScale = isAppearing ? (along * Vector3.one) : (1 - along) * Vector3.one;

            // The name curve gives a vertical offset from the base position captured in Awake, so
            // the label can rise or drop while it toggles at the halfway point.
            float YOffset = nameCurve.Evaluate(along);
            tmproName.rectTransform.localPosition = tmproNameBasePos + YOffset * Vector3.up;
            tmproName.gameObject.SetActive(isAppearing ? along > 0.5f : along < 0.5f);
            
            yield return null;
        }

        // final state
        imgDot.rectTransform.localScale = isAppearing ? Vector3.zero : Vector3.one;
        tmproName.rectTransform.localPosition = tmproNameBasePos;
        tmproName.gameObject.SetActive(isAppearing);
        affinityIndicatorRoot.localScale = isAppearing ? Vector3.one : Vector3.zero;
    }


    Vector3 tmproNameBasePos;
    void Awake()
    {
        tmproNameBasePos = tmproName.rectTransform.localPosition;
    }
}
