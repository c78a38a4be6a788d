/*
 * Wraps a shot container whose first child holds the visible contents. It gathers every
 * SimpleTweenTransform and TimedSetActive beneath the container so a caller can toggle the
 * contents, start all the animations together and then poll until they finish. RunTweens has to
 * come before TweensDone polling, because completion is read from tween state and from each
 * TimedSetActive disabling itself.
 */
using UnityEngine;

public class PseudoShot
{
    public GameObject container;
    private GameObject contents;

    public SimpleTweenTransform[] tweens;
    public TimedSetActive[] timedSetActives;

    public bool Visible {
        get {
            return contents.activeSelf;
        }
    }

    public PseudoShot(GameObject container, bool pausable = true) {
        this.container = container;

        // Contents nested in shot container along with shot container's transform
        contents = container.transform.GetChild(0).gameObject;

        tweens = container.GetComponentsInChildren<SimpleTweenTransform>();
        timedSetActives = container.GetComponentsInChildren<TimedSetActive>();

        foreach (var t in tweens) {
            t.Pausable = pausable;
        }
    }

    public void ShowContents(bool value) {
        if (value && !contents.activeSelf) {
            contents.SetActive(true);
        } else if (!value && contents.activeSelf) {
            contents.SetActive(false);
        }
    }

    public void RunTweens(float adjustedStartTime = 0f) {
        foreach (var tween in tweens) {
            if (tween.adjustToShotTime) {
                // Only tweens flagged adjustToShotTime are shifted, and the offset is added to the
                // stored delay, so a second call shifts them again.
                tween.delay += adjustedStartTime;
            }

            tween.Run();
        }

        foreach (var tsa in timedSetActives) {
            tsa.Run();
        }
    }

    public bool TweensDone() {
        foreach (var t in tweens) {
            if (!t.tween.Finished)
                return false;
        }
        foreach (var t in timedSetActives) {
            // TimedSetActive turns itself off once time passes its last range, so one that is
            // still enabled counts as pending.
            if (t.enabled)
                return false;
        }

        return true;
    }

   
}
