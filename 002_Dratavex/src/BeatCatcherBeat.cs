/*
 * Holds one catch beat's timing and visuals. Step slides the beat from x1 to x2 over AnimateInTime
 * so that it reaches x2 at its DSP beat time, and Pop hides it once, playing either a pop or a
 * miss animation.
 */
using UnityEngine;

public class BeatCatcherBeat : MonoBehaviour {
    [field: SerializeField]
    public bool Popped { get; private set; } = false;

    public BeatTiming BeatTiming;
    public int TrackIndex = -1;
    public double BeatTimeDsp = -1;

    public GameObject BeatVisual;
    public ImageFlipbook PopAnim;
    public Animator XAnimator;

    public RectTransform RectTransform;
    public bool Success;

    /// <summary>
    /// The time the beat first appears; BeatCatcher's Update activates it from this time on.
    /// </summary>
    public double StartTime => BeatTimeDsp - BeatCatcherTweaks.AnimateInTime;

    public void Awake() {
        RectTransform = GetComponent<RectTransform>();
    }

    public void Reset() {
        this.BeatTimeDsp = -1.0;
        this.Popped = false;
        RectTransform.anchoredPosition = new Vector2(BeatCatcherTweaks.x1, RectTransform.anchoredPosition.y);
        BeatVisual.SetActive(true);
    }

    public void Step(double dspTime) {
        // -1 is the unset sentinel, so a beat that has not yet been given a DSP time stays where
        // it is.
        if(BeatTimeDsp < 0) {
            return;
        }
        // Example: with x1 -2200, x2 -240 and AnimateInTime 2, one second after StartTime texp is
        // 0.5 and the beat sits at -1220.
        float texp = Mathf.Clamp01((float)((dspTime - StartTime) / BeatCatcherTweaks.AnimateInTime));
        float position = Mathf.Lerp(BeatCatcherTweaks.x1, BeatCatcherTweaks.x2, texp);
        RectTransform.anchoredPosition = new Vector2(position, RectTransform.anchoredPosition.y);
    }

    public void Pop(bool success) {
        // Only the first Pop counts, and Success keeps that first result.
        if (Popped) {
            return;
        }
        this.Popped = true;
        BeatVisual.SetActive(false);
        if (success) {
            PopAnim.GetComponent<RectTransform>().localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));
            PopAnim.gameObject.SetActive(true);
        }
        else {
            XAnimator.SetTrigger("play");
        }
        this.Success = success;
    }
}
