/*
 * Animates and resolves one timed button prompt. Its appear time is BeatTimeDsp minus
 * animateInTime; from then on, each Step draws the intro flash and blob and shrinks the outer ring
 * from startRadius to endRadius, reaching it at the beat. Pop ends the prompt once, plays a
 * success or fail animation, records Success and removes every link that touches the ring.
 */
using System.Collections.Generic;
using Klak.Motion;
using Dratavex;
using UnityEngine;
using UnityEngine.UI;

public class RingQTE : MonoBehaviour
{
    /// <summary>
    /// With a beat at 10.0 seconds and the default 2.633 seconds, the ring appears at about 7.367
    /// seconds.
    /// </summary>
    public double StartTime => BeatTimeDsp - QTETweaks.animateInTime;
    /// <summary>
    /// Group -1 means the ring is never linked to its neighbours.
    /// </summary>
    public int Group = -1;
    
    public BeatTiming BeatTiming;
    public double BeatTimeDsp = -1;
    public CircleMeter Ring;
    public CanvasGroup RingFader;
    public CircleMeter IntroBlobFill;
    public CircleMeter IntroBlobRing;
    public ImageFlipbook PopAnim;
    public Animator FailAnimator;
    public CanvasGroup ButtonPrompt;
    public bool Success;
    public RawImage[] lightningFrames;

    [System.NonSerialized]
    public List<ConnectionData> Connections = new List<ConnectionData>();
    
    public void Awake()
    {
        RefreshStyles();

        // One random angle is shared by all lightning frames, so the flash keeps a single
        // orientation per ring.
        var startRotation = Quaternion.Euler(0, 0, Random.Range(0, 360f));
        foreach (var rawImage in lightningFrames)
        {
            rawImage.rectTransform.localRotation = startRotation;
            rawImage.enabled = false;
        }
    }

    public void Reset()
    {
        BeatTimeDsp = -1;
        Popped = false;
        gameObject.SetActive(false);
        RingFader.alpha = 0;
    }

    public void RefreshStyles()
    {
        if (Ring.OutlineColor != QTETweaks.ringColor)
        {
            Ring.OutlineColor = QTETweaks.ringColor;
        }

        if (Ring.FillColor != QTETweaks.ringFillColor)
        {
            Ring.FillColor = QTETweaks.ringFillColor;
        }
        
        Ring.Stroke = QTETweaks.stroke;
    }

    public void Step(double dspTime, bool focused = false)
    {
        // A BeatTimeDsp below zero means the times have not been set, as after Reset.
        if (Popped || BeatTimeDsp < 0) return;

        RefreshStyles();

        // From the beat on, the ring holds its final size until it is graded.
        if (dspTime >= BeatTimeDsp)
        {
            Ring.Radius = QTETweaks.endRadius;
            return;
        }

        float t = (float)(dspTime - StartTime);

        int lightningFrameIndex = -1;
        // Time is counted in 60ths of a second: at t = 9/60 frame 1 shows, and in gaps such as
        // 2/60 to 4/60 no frame shows.
        if (t >= 0 / 60f && t < 2 / 60f) lightningFrameIndex = 0;
        if (t >= 4 / 60f && t < 6 / 60f) lightningFrameIndex = 0;
        if (t >= 8 / 60f && t < 11 / 60f) lightningFrameIndex = 1;
        if (t >= 13 / 60f && t < 16 / 60f) lightningFrameIndex = 2;
            
        for (int i = 0; i < lightningFrames.Length; i++)
        {
            lightningFrames[i].enabled = i == lightningFrameIndex;
        }
            
        float l1Time = 0.25f;
        float l1 = Mathf.Clamp01(t / l1Time);
        IntroBlobRing.Stroke = Mathf.Lerp(20, 0, Math.curve(l1, 3, false));
        IntroBlobRing.Radius = Mathf.Lerp(280, 330, Math.curve(l1, 3, true));
        if (t < l1Time)
        {
            ButtonPrompt.alpha= Mathf.Clamp01(t / (10 / 60f));
            IntroBlobRing.gameObject.SetActive(t >= (1 / 60f));
            IntroBlobFill.Radius = Mathf.Lerp(230, 210, l1);
        }
        else
        {
            IntroBlobFill.Radius = Mathf.Lerp(210, 0, Mathf.Clamp01((t - l1Time) / (5 / 60f)));
        }
        
        RingFader.alpha = Mathf.Clamp01(t / QTETweaks.fadeInTime);
        
        float r = Mathf.Clamp(t / QTETweaks.animateInTime, 0, 1);
        // Halfway through the lead-in, the defaults give a radius of 354, midway between 500 and
        // 208.
        Ring.Radius = Mathf.Lerp(QTETweaks.startRadius, QTETweaks.endRadius, r);
    }

    public bool Popped = false;
    public void Pop(bool success)
    {
        // A second pop is only logged, so the first result stands.
        if (Popped)
        {
            Debug.Log($"{gameObject.name} already popped!");
            return;
        }
            
        Popped = true;
        RingFader.alpha = 0;
        ButtonPrompt.alpha = 0;

        // anim
        if (success)
        {
            var rectTransform = PopAnim.GetComponent<RectTransform>();
            rectTransform.localRotation = Quaternion.Euler(0, 0, Random.Range(0, 360f));
            PopAnim.gameObject.SetActive(true);
        }
        else
        {
            FailAnimator.SetTrigger("play");
        }
        Success = success;

        // Each ring holds both its incoming and outgoing links, so popping it removes both.
        foreach (var con in Connections)
        {
            con.Despawn();
        }
    }
}
