/*
 * Draws one track's target ring. Each frame it eases the ring between its small and large radius
 * when the selection flag flips, and it plays a short lightning transition after Show or Hide.
 * Show starts the transition at once and ends it with a fill flash from white to black, while Hide
 * delays it by 0.25 s. The ring forces itself unselected while not showing, so a hidden ring never
 * expands.
 */
using UnityEngine;
using UnityEngine.UI;

public class BeatRing : MonoBehaviour {
    public CircleMeter Ring;
    public RawImage Beam;
    public float expandDuration = 0.1f;
    private bool animatingExpand = false;
    private float expandStartTime;
    public bool wasSelected = false;
    public bool selected = false;
    public float RadiusDeselected = 50f;
    public float RadiusSelected = 110f;

    public GameObject[] LightningFrames;
    public RectTransform LightningHolder;
    private float transitionStartTime;
    private bool transitioning;
    private bool arriving;

    public bool showing;

    private void Start() {
        wasSelected = selected = false;
    }
    private void Update() {
        if (!showing) {
            selected = false;
        }

        // A flip in either direction restarts the expand timer; wasSelected keeps the last frame's
        // value so the flip can be detected.
        if (selected != wasSelected) {
            animatingExpand = true;
            expandStartTime = GameTime.time;
        }

        wasSelected = selected;

        if (animatingExpand) {
            AnimateExpand();
        }

        Ring.boilTime += Time.deltaTime * 5;

        if (transitioning) {
            float elapsed = GameTime.time - transitionStartTime;
            int lightning = -1;
            // Lightning frame 0 shows from 0 to 2/60 s and from 4/60 to 7/60 s, frame 1 from 8/60
            // to 11/60 s, and neither in between; a negative elapsed after Hide shows nothing.
            if (elapsed >= 0 && elapsed < 2 / 60f) {
                lightning = 0;
            }
            if (elapsed >= 4 / 60f && elapsed < 7 / 60f) {
                lightning = 0;
            }
            if (elapsed >= 8 / 60f && elapsed < 11 / 60f) {
                lightning = 1;
            }

            LightningFrames[0].SetActive(lightning == 0);
            LightningFrames[1].SetActive(lightning == 1);

            if (arriving) {
                // The fill fades from white at 8/60 s to black at 20/60 s, which ends the arrival
                // transition.
                float flash = 1 - Mathf.Clamp01((elapsed - 8 / 60f) / (12 / 60f));
                Ring.FillColor = new Color(flash, flash, flash, 0.98f);
                if (flash <= 0) {
                    transitioning = false;
                }
            }
            else {
                // Hide's transition runs until 12/60 s after its delayed start, about 0.45 s after
                // Hide was called.
                if (elapsed >= 12 / 60f) {
                    transitioning = false;
                }
            }
        }
    }
    public void Show() {
        showing = true;
        LightningHolder.localRotation = Quaternion.Euler(0f, 0f, UnityEngine.Random.Range(0f, 360f));
        Ring.gameObject.SetActive(true);
        transitionStartTime = GameTime.time;
        transitioning = true;
        arriving = true;
    }

    public void Hide() {
        showing = false;
        Ring.gameObject.SetActive(false);
        // Starting 0.25 s in the future keeps elapsed negative, so the lightning waits even though
        // the ring itself is switched off at once.
        transitionStartTime = GameTime.time + 0.25f;
        transitioning = true;
        arriving = false;
    }

    private void AnimateExpand() {
        float t = Mathf.Clamp((GameTime.time - expandStartTime) / expandDuration, 0f, 1f);
        float p;
        if (selected) {
            p = Easing.EaseOutCubic(0f, 1f, t);
        } else {
            p = Easing.EaseOutCubic(1f, 0f, t);
        }
        // p goes from 0 to 1 when selecting and from 1 to 0 when deselecting, moving the radius
        // from 50 to 110 or back, with beam alpha and boil strength following.
        Ring.Radius = Mathf.Lerp(RadiusDeselected, RadiusSelected, p);
        Beam.color = new Color(1, 1, 1, Dratavex.Math.curve(p, 2, false));
        Ring.BoilStrength = 0.7f * p;
        // Ends only on a frame past the duration, where t has already been clamped to 1, so the
        // final values land on their end points.
        if (GameTime.time > expandStartTime + expandDuration) {
            animatingExpand = false;
        }
    }
}
