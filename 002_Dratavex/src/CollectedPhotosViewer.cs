/*
 * Drives the pause-menu photo gallery. It lays out one thumbnail per known collectable photo in a
 * grid four columns wide and fills in the photos that have been collected. Two AxisCheck instances
 * move the cursor. Select opens a full-size view of a collected photo or shakes the cursor for one
 * not collected yet. Update handles input and the frame-based animations. FixedUpdate eases the
 * cursor and the scroll position toward their targets. It also reports through GetNotifStatus
 * whether any collected photo is still unseen.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Math = Dratavex.Math;

public class CollectedPhotosViewer : NotifStatusReporter {
    public Transform photoContainer;
	public Transform notifContainer;
	public Thumbnail[] thumbnails;
	public GameObject thumbnailPrefab;
    public GameObject notifPrefab;
    public Transform cursor;
	public Transform scroller;
	public Image fullviewer;
	public TextMeshProUGUI captionField;
    public PausePanelCtrl pauseControl;

	private bool init;

	// Init
	private int length;

	// Tab view
	private SimpleTweenPaused rejectedShakeTween = new SimpleTweenPaused(0.13333334f);

	// Full view
	private SimpleTweenPaused fullFadeTween;
	private SimpleTweenPaused fullSlideTween;
	private SimpleTweenPaused fullCaptionTween;
	private bool fadeArriving;
	private float shakeX;


	const float tileSize = 480, tileGap = 30;
	const int gridW = 4;
	int gridH;
	Vector3 unshakenCursorPos = new Vector3(0, 0, 0);
	float curScrollY = 0;
	Vector3 scrollStartPt = new Vector3(-1005f, 845f, 0);
	
	const float captionEndY = -860;
	bool captionVisibleYet;
	
	const float lerpFrac = 0.2f;
	AxisCheck axisX;
	AxisCheck axisY;

	#region Implementation

	/// <summary>
	/// Builds the thumbnails and their notification dots once, paired by index. The count comes
	/// from all collectables, not only the collected ones.
	/// </summary>
	public void Init () {
		init = true;


		// On game load and when player has collected a new item

		var allThumbnailsTemp = new List<Thumbnail>();
		length = Mgr_Collectables.Instance.AllCollectablePhotos.Count;
		var count = length;
		for (var i = 0; i < count; i++) {
			var instance = Instantiate(thumbnailPrefab);
			instance.transform.SetParent(photoContainer, false);
			var notifInstance = Instantiate(notifPrefab);
			notifInstance.transform.SetParent(notifContainer, false);
			var thumb = instance.GetComponent<Thumbnail>();

			thumb.Notification = notifInstance.GetComponent<ThumbnailNotifRefHolder>().Notification;
			allThumbnailsTemp.Add(thumb);
		}
		
		thumbnails = allThumbnailsTemp.ToArray();
		// The division is done in floats before rounding up. Example: 10 photos give 3, so the Y
		// axis allows rows 0..2.
		gridH = Mathf.CeilToInt(length / (float)gridW);
		
		axisX = new AxisCheck("UIHorizontal", gridW-1, false);
		axisY = new AxisCheck("UIVertical", gridH - 1, true);
	}

	public void OnEnable () {
		if (!init) {
			Init();
		}

		PullAllCollectedPhotosInfo();
	}

	public override bool GetNotifStatus() {
		// An inactive panel has not run OnEnable, so its thumbnail state is refreshed here before
		// it is read.
		if (!gameObject.activeInHierarchy) OnEnable();
		
		foreach (var item in thumbnails) {
			if (item.Unseen) return true;
		}
		return false;
	}

	public void PullAllCollectedPhotosInfo () {
		var lastThumbIdx = 1;
		var arrayLength = Mgr_Collectables.Instance.CollectedPhotos.Count;
		
		foreach (var photoId in Mgr_Collectables.Instance.CollectedPhotos) {
			// Fills the thumbnails in reverse. With three collected photos A, B and C, A goes to
			// thumbnails[2], B to [1] and C to [0]. This needs no more collected photos than there
			// are thumbnails.
			var curThumb = thumbnails[arrayLength - lastThumbIdx];
			curThumb.photo = GetPhotoInfo(photoId);
			curThumb.Collected = true;
			curThumb.Unseen = Mgr_Collectables.Instance.UnviewedPhotos.Contains(photoId);
			lastThumbIdx++;
		}
	}

	public CollectablePhoto GetPhotoInfo (string ID) {
		foreach (var item in Mgr_Collectables.Instance.AllCollectablePhotos) {
			if (item.ID == ID) {
				return item;
			}
		}
		Debug.LogError("No photo found with ID " + ID);
		return null;
    }

    private void EnterFullview(Thumbnail curThumb) {
        // remove new item dot
        curThumb.Unseen = false;
        pauseControl.refreshTabNotificationDots();

        fullviewer.gameObject.SetActive(true);
		fullviewer.sprite = Resources.Load<Sprite>("PhotosFull/" + curThumb.photo.ID);
		fullviewer.SetNativeSize();
		captionVisibleYet = false;
		captionField.text = curThumb.photo.Caption;
		
		// Routes the pause panel's cancel to closing the full view while it is open.
		pauseControl.CancelInterceptor = CancelFullview;
		
		fullFadeTween = new SimpleTweenPaused(0.083333336f);
		fullFadeTween.startIn(0);
		fullSlideTween = new SimpleTweenPaused(0.25f);
		fullSlideTween.startIn(0);
		
		fullCaptionTween = new SimpleTweenPaused(0.33333334f);
		// The caption starts after a 0.5 delay, once the photo has mostly slid in.
		fullCaptionTween.startIn(0.5f);

		fadeArriving = true;
    }
	
	private void CancelFullview () {
		captionField.gameObject.SetActive(false);
		fullCaptionTween.active = false;

		pauseControl.CancelInterceptor = null;
		
		fullFadeTween = new SimpleTweenPaused(0.083333336f);
		fullFadeTween.startIn(0);
		// Closing uses a shorter slide than opening.
		fullSlideTween = new SimpleTweenPaused(0.083333336f);
		fullSlideTween.startIn(0);

		fadeArriving = false;
	}

	private void DoRejectedShake() {
		rejectedShakeTween.startIn(0);
	}

	#endregion


	private void Update() {
		// Input coordinates
		axisX.Update();
		axisY.Update();
		var index = axisX.axisCoord + (axisY.axisCoord * gridW);
		// Clamps past the last tile. For example, with 10 photos and the cursor at (3,2), index 11
		// becomes 9 and x becomes 9 % 4 = 1.
		if (index > length - 1) {
			index = length - 1;
			
            axisX.axisCoord = (length - 1) % gridW;
		}

        if (Scr_InputMaster.Instance.Player.GetButtonDown("Select") && pauseControl.pausing) {
			// While the full view is open, Select closes it instead of picking a tile.
			if (fadeArriving) {
				CancelFullview();
			} else {
				var curThumb = thumbnails[index];
				if (curThumb.Collected) {
					EnterFullview(curThumb);
				} else {
					DoRejectedShake();
				}
			}
		}

		// Full viewer slide animation
		if (fullSlideTween.active) {
			var progress = fullSlideTween.getFrac(fadeArriving);
			var opacityProgress = fullFadeTween.getFrac(!fadeArriving);
			
			fullviewer.color = new Color(1, 1, 1, opacityProgress);
			// Slides over 120 units on entry and 60 on exit.
			fullviewer.transform.localPosition = new Vector3(0, (fadeArriving ? -120 : -60) * Math.curve(progress, 2, false), 0);
			// The viewer is hidden and its sprite cleared only when the exit slide has finished.
			if (!fullSlideTween.active && !fadeArriving) {
				fullviewer.sprite = null;
				fullviewer.gameObject.SetActive(false);
			}
		}

		// Caption animation
		if (fullCaptionTween.active) {
			var progress = fullCaptionTween.getFrac(true);
			// The caption is switched on, once, on its first animated frame.
			if (progress < 1 && !captionVisibleYet) {
				captionField.gameObject.SetActive(true);
				captionVisibleYet = true;
			}
			captionField.transform.localPosition = new Vector3(0, captionEndY - (15 * Math.curve (progress, 2, false)), 0);
		}

		// Cursor rejection shake

		if (rejectedShakeTween.active) {
			var frac = rejectedShakeTween.getFrac(false);
			// A decaying sine with one full swing, up to about 60 units, that reaches 0 when the
			// tween ends.
			shakeX = 60 * Mathf.Sin(Math.curve(frac, 2, true) * Mathf.PI * 2) * (1 - frac);
		}
	}

	private void FixedUpdate () {
		// Cursor movement lerp
		var cursorDest = new Vector3(axisX.axisCoord, -axisY.axisCoord, 0) * (tileSize + tileGap);
		// Moves 20% of the remaining distance each fixed step. Rows go down, so y is negated.
		unshakenCursorPos = Vector3.Lerp(unshakenCursorPos, cursorDest, lerpFrac);
		cursor.localPosition = unshakenCursorPos + new Vector3(shakeX, 0, 0);

		// Scroll position lerp when going off-frame
		var boundaryRowOffset = 1;
		// Scrolling starts only when the cursor goes past row 1. For example, row 3 scrolls 2 ×
		// 510 = 1020 units.
		var curCursorRowOffset = Mathf.Max(0, axisY.axisCoord - boundaryRowOffset);
		var scrollDest = curCursorRowOffset * (tileSize + tileGap);
		curScrollY = Mathf.Lerp(curScrollY, scrollDest, lerpFrac);
		scroller.localPosition = scrollStartPt + new Vector3(0, curScrollY, 0);
	}
}
