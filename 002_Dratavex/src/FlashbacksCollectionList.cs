/*
 * Runs the flashback collection list inside the pause panel. The first enable creates one label
 * per collectable flashback, and every enable fills the labels for collected flashbacks. Update
 * moves the selection with the vertical axis. When Select is pressed while paused, it opens a
 * collected flashback through the player or shakes an uncollected label. FixedUpdate eases the
 * list toward the current scroll row.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class FlashbacksCollectionList : MonoBehaviour
{
    public Transform menuContainer;
    public FlashbackLabel[] flashbackLabels;
    public GameObject flashbackPrefab;

    public Transform scroller;
    private Vector3 scrollStartPt = new Vector3(-15, 800.0f, 0);
    
    public PausePanelCtrl pauseControl;
    public FlashbackPlayer flashbackPlayer;
    public FlashbackLabelRipple ripple;

    private bool init = false;
    private int selectionIndex = 0;
    private int scrollIndex = 0;

    private float curScrollY = 0;
    private float shakeX = 0;

    private bool flashbackPlaying = false;

    private SimpleTweenPaused rejectedShakeTween    = new SimpleTweenPaused(.13333333f);

    private AxisCheck axisY;

    // =============================================================================================

    public void Init()
    {
        init = true;

        List<FlashbackLabel> labels = new List<FlashbackLabel>();

        int labelCount = Mgr_Collectables.Instance.AllCollectableFlashbacks.Count;
        for (int i = 0; i < labelCount; ++i)
        {
            var obj = Instantiate(flashbackPrefab);
            obj.transform.SetParent(menuContainer, false);
            labels.Add(obj.GetComponent<FlashbackLabel>());
        }

        flashbackLabels = labels.ToArray();

        // Update uses axisY.axisCoord directly as an index into flashbackLabels, so it must stay
        // within 0 to labelCount - 1.
        axisY = new AxisCheck("UIVertical", labelCount - 1, true);
    }

    // =============================================================================================

    public void OnEnable()
    {
        // Labels are built only once; later enables reuse them and only refresh their data.
        if (!init) Init();

        PullAllFlashbackInfo();

        flashbackLabels[selectionIndex].Selected = true;
    }

    public void PullAllFlashbackInfo()
    {
        int slot = 1;
        int count = Mgr_Collectables.Instance.CollectedFlashbacks.Count;
        foreach (var flashback in Mgr_Collectables.Instance.CollectedFlashbacks)
        {
            // Labels are filled in reverse: with 3 collected, the first goes to index 2 and the
            // last to index 0. Labels beyond the collected count are left unchanged, and more
            // collected flashbacks than labels would index below 0.
            var label       = flashbackLabels[count - slot];
            label.SO        = GetFlashback(flashback);
            label.Collected = true;
            label.Unseen    = Mgr_Collectables.Instance.UnviewedFlashbacks.Contains(flashback);

            ++slot;
        }
    }

    public static SO_Flashback GetFlashback(string ID)
    {
        foreach (var flashback in Mgr_Collectables.Instance.AllCollectableFlashbacks)
        {
            // Matches the asset name case-insensitively under the current culture, and returns
            // null with an error when nothing matches.
            if (String.Equals(flashback.name, ID, StringComparison.CurrentCultureIgnoreCase))
            {
                return flashback;
            }
        }

        Debug.LogError("No flashback found with ID '" + ID + "'");
        return null;
    }

    private void EnterFullview(FlashbackLabel label)
    {
        // Unseen is cleared before the tab notification dots refresh. FadeComplete reselects the
        // label later, and CloseFullview clears flashbackPlaying.
        label.Unseen = false;

        pauseControl.refreshTabNotificationDots();

        ripple.PlayRipple(label);
        label.Selected = false;

        flashbackPlayer.PlayFlashback(label.SO.name, FadeComplete, CloseFullview);

        flashbackPlaying = true;
    }

    void FadeComplete()
    {
        flashbackLabels[selectionIndex].Selected = true;
    }

    void CloseFullview()
    {
        flashbackPlaying = false;
    }

    private void DoRejectedShake()
    {
        rejectedShakeTween.startIn(0.0f);
    }

    // =============================================================================================

    void Update()
    {
        // Navigation and Select are ignored while the shake runs.
        if (rejectedShakeTween.active)
        {
            var frac = rejectedShakeTween.getFrac(false);

            // The offset peaks at 40 units and follows one sine cycle over the eased fraction. It
            // is scaled by (1 - frac), so it reaches 0 when the tween ends.
            shakeX = 40.0f * Mathf.Sin(Dratavex.Math.curve(frac, 2.0f, true) * Mathf.PI * 2.0f) * (1.0f - frac);
            var flashbackObj = flashbackLabels[selectionIndex].transform;
            var pos = flashbackObj.localPosition;
            pos.x = shakeX;
            flashbackObj.localPosition = pos;
        }
        else
        {
            axisY.Update();

            if (axisY.axisCoord != selectionIndex)
            {
                flashbackLabels[selectionIndex].Selected = false;

                selectionIndex = axisY.axisCoord;

                flashbackLabels[selectionIndex].Selected = true;

                // The selection is kept within scrollIndex to scrollIndex + 7, so stepping past
                // either edge shifts the window by one row.
                if (selectionIndex - scrollIndex > 7) ++scrollIndex;
                if (selectionIndex - scrollIndex < 0) --scrollIndex;
            }

            // Select acts only while the pause panel is pausing and no flashback is playing.
            if (Scr_InputMaster.Instance.Player.GetButtonDown("Select") && pauseControl.pausing)
            {
                if (!flashbackPlaying)
                {
                    var label = flashbackLabels[selectionIndex];

                    if (label.Collected)
                    {
                        EnterFullview(label);
                    }
                    else
                    {
                        DoRejectedShake();
                    }
                }
            }
        }
    }

    void FixedUpdate()
    {
        // Each row is 200 units. The list moves 20% of the remaining gap per fixed step, so a move
        // from 0 to 200 passes 40, 72, 97.6 and so on.
        var targetY = scrollIndex * 200.0f;
        curScrollY = Mathf.Lerp(curScrollY, targetY, .2f);
        scroller.localPosition = scrollStartPt + new Vector3(0, curScrollY, 0);
    }
    
    // =============================================================================================
}
