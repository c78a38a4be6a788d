/*
 * Runs a people-watching minigame in which the player steers a cursor over a scene while the
 * camera follows it in the fixed update. Hovering a hitzone switches on its outline layers and
 * fades the outline in. Pressing cross at full outline enters zoom mode, which fills a text post,
 * a photo post and a thought line from data indexed by the hitzone and slides them in one after
 * another. A back press, reported through BackPressed, closes the close-up only after the thought
 * line has finished arriving. Once at least one hitzone has been viewed, triangle finishes the
 * minigame.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.Serialization;
using TMPro;

public class E205PeopleWatching : Scr_MinigameControl
{
    public View mainView;
    public SpinnyCursor cursor;

    public Transform viewCam;

    public LayerEffectOutlineRenderer outlineRenderer;

    public float camX;
    public float camY;
    /// <summary>
    /// Converts the cursor's screen-space units into camera local units.
    /// </summary>
    private const float screenToSceneScale = 0.3f;
    const float marginCompensateFrac = 7.2f;
    public float scrollDeadZoneFracX = 0.5f;
    public float scrollDeadZoneFracY = 0.5f;
    public float sceneLimitL = -9999;
    public float sceneLimitR = 9999;
    public float sceneLimitD = -9999;
    public float sceneLimitU = 9999;

    private SimpleTween fadeInTween = new SimpleTween(0.25f);
    private SimpleTween photoPostTween = new SimpleTween(.25f);
    private SimpleTween textPostTween = new SimpleTween(.25f);
    private SimpleTween fangThoughtsTween = new SimpleTween(0.5f);

    private SimpleTween fadeOutTween = new SimpleTween(.25f);

    private SimpleTween exitTween = new SimpleTween(1f);

    public override int NumEndings => 0;

    private const float camLerp = 0.03f;

    private CursorHitzone[] hitzones;

    private bool zoomMode;

    private CursorHitzone activeHitzone;
    private bool animatingOutlineArrival;
    private float outlineFrac;

    /// <summary>
    /// Set after the first close-up is dismissed; it gates the exit prompt fade and the triangle
    /// exit.
    /// </summary>
    private bool seenOneYet;

    public TextMeshProUGUI fangThoughts;
    public SocialPhotoPost photoPost;
    public SocialMediaPost textPost;

    public CanvasGroup backFader;

    public CanvasGroup exitFader;

    private RectTransform photoPostRect;
    private RectTransform textPostRect;
    private RectTransform fangThoughtsRect;

    private Vector2 photoPostStart;
    private Vector2 textPostStart;
    private Vector2 fangThoughtsStart;

    private List<SocialMediaPost.Data> posts;
    private List<SocialMediaPost.Data> photos;

    private Image textPostAvatarSlot;
    private Image photoPostAvatarSlot;

    private const int npcBarkOffset = 35;

    public override void ChooseRandomEnding()
    {
        FinishMinigame(0);
    }

    protected override void BeginGameplay()
    {
        ViewController.ShotBegin(mainView);

        Scr_InputMaster.Instance.EnableMap("Minigames", false);

        cursor.sceneLimitL = sceneLimitL;
        cursor.sceneLimitR = sceneLimitR;
        cursor.sceneLimitD = sceneLimitD;
        cursor.sceneLimitU = sceneLimitU;

        // The true argument includes inactive children, so disabled hitzones are collected too.
        // All outline contributors start at None, so nothing is outlined before the cursor reaches
        // a hitzone.
        hitzones = ViewController.GetComponentsInChildren<CursorHitzone>(true);
        foreach (CursorHitzone hitZone in hitzones)
        {
            foreach (LayerEffectOutlineContributor lr in hitZone.showLayers)
            {
                lr.mode = LayerEffectOutlineContributor.OutlineContribution.None;
            }
            foreach (LayerEffectOutlineContributor lr in hitZone.hideLayers)
            {
                lr.mode = LayerEffectOutlineContributor.OutlineContribution.None;
            }
        }
        cursor.AssignHitZones(hitzones);

        photoPostRect = photoPost.GetComponent<RectTransform>();
        textPostRect = textPost.GetComponent<RectTransform>();
        fangThoughtsRect = fangThoughts.GetComponent<RectTransform>();

        // These are the resting positions the zoom-mode tweens slide each panel back up to.
        photoPostStart = photoPostRect.anchoredPosition;
        textPostStart = textPostRect.anchoredPosition;
        fangThoughtsStart = fangThoughtsRect.anchoredPosition;

        posts = Mgr_Progression.RetrieveSocialMediaMessages("205MG");
        photos = Mgr_Progression.RetrieveSocialMediaMessages("205MGphotos");

        if (spreadsheetDialogue == null)
        {
            spreadsheetDialogue = (SpreadsheetDialogue)FindObjectOfType(typeof(SpreadsheetDialogue));
        }

        // Keeps the avatar Image created on the text post, so later close-ups only swap its
        // sprite.
        textPostAvatarSlot = SocialMediaMsgController.SpawnAvatarOnPost(textPost, posts[0].Handle);

        textPostRect.gameObject.SetActive(true);
        // The text post is active but parked far off-screen until textPostTween moves it back to
        // textPostStart.
        textPostRect.anchoredPosition = new Vector2(99999, 99999);
    }

    protected override void MinigameFixedUpdate()
    {
        // Screen sizes of 3840 by 2160 are passed per axis. The result is scaled into camera units
        // and set at a fixed depth of -300.
        KeepInFrame(cursor.position.x, ref camX, 3840f, scrollDeadZoneFracX, sceneLimitL, sceneLimitR);
        KeepInFrame(cursor.position.y, ref camY, 2160f, scrollDeadZoneFracY, sceneLimitD, sceneLimitU);
        viewCam.localPosition = new Vector3(camX * screenToSceneScale, camY * screenToSceneScale, -300f);
    }

    /// <summary>
    /// Moves camPos only when the cursor leaves a dead zone around it, toward a target kept a
    /// margin inside the scene edges, easing 3% of the distance per call. Example: screenSize 3840,
    /// frac 0.5, camPos 0, cursor 1200 gives a dead zone of 960 and an overshoot of 240. The margin
    /// is 3840 / 0.3 / 7.2 ≈ 1777.8, so with limits of ±9999 the target of 240 stands and camPos
    /// becomes 7.2.
    /// </summary>
    internal static void KeepInFrame(float cursorPos, ref float camPos, float screenSize, float scrollDeadZoneFrac, float edgeLo, float edgeHi)
    {
        float offset = cursorPos - camPos;
        float overshoot = Mathf.Abs(offset) - screenSize * 0.5f * scrollDeadZoneFrac;
        // Inside the dead zone the overshoot is 0, so the target is the current position, though
        // the clamp can still pull it back inside the limits.
        overshoot = Mathf.Max(0f, overshoot);
        overshoot *= Mathf.Sign(offset);
        float target = camPos + overshoot;
        float margin = screenSize / screenToSceneScale / marginCompensateFrac;
        target = Mathf.Clamp(target, edgeLo + margin, edgeHi - margin);
        camPos = Mathf.Lerp(camPos, target, camLerp);
    }

    private void ActivateNewHitzone(CursorHitzone newHitzone)
    {
        foreach (LayerEffectOutlineContributor lr in newHitzone.showLayers)
        {
            lr.mode = LayerEffectOutlineContributor.OutlineContribution.Show;
        }
        foreach (LayerEffectOutlineContributor lr in newHitzone.hideLayers)
        {
            lr.mode = LayerEffectOutlineContributor.OutlineContribution.Hide;
        }
        activeHitzone = newHitzone;
    }

    private void DeactivateOldHitzone()
    {
        // Unity's null check on activeHitzone also treats a destroyed hitzone as absent.
        if (!activeHitzone)
            return;

        foreach (LayerEffectOutlineContributor lr in activeHitzone.showLayers)
        {
            lr.mode = LayerEffectOutlineContributor.OutlineContribution.None;
        }
        foreach (LayerEffectOutlineContributor lr in activeHitzone.hideLayers)
        {
            lr.mode = LayerEffectOutlineContributor.OutlineContribution.None;
        }
        activeHitzone = null;
    }

    protected override void MinigameUpdate()
    {
        if (zoomMode)
        {
            outlineRenderer.fadeMode = true;

            if (fadeInTween.active)
            {
                outlineRenderer.intensity = fadeInTween.getFrac();

                // After the first close-up, the exit prompt fades out while zooming in again.
                if (seenOneYet) exitFader.alpha = 1 - fadeInTween.getFrac();
            }


            if (fadeOutTween.active)
            {
                outlineRenderer.intensity = fadeOutTween.getFrac(true);
                // When the fade-out ends, zoom mode is left and the cursor and active shots are
                // restored.
                if (!fadeOutTween.active)
                {
                    zoomMode = false;

                    cursor.gameObject.SetActive(true);
                    LayerEffectRenderer.refreshActiveShots();
                }
            }

            if (photoPostTween.Tweening)
            {
                photoPost.gameObject.SetActive(true);
                // Each panel rises 120 units from below its resting position as its eased fraction
                // goes from 0 to 1. The three tweens were started with delays of 15, 25 and 55
                // sixtieths of a second, so they arrive one after another.
                photoPostRect.anchoredPosition = photoPostStart + new Vector2(0, -120 * (1 - Dratavex.Math.curve(photoPostTween.getFrac())));
            }

            if (textPostTween.Tweening)
            {
                textPost.gameObject.SetActive(true);
                textPostRect.anchoredPosition = textPostStart + new Vector2(0, -120 * (1 - Dratavex.Math.curve(textPostTween.getFrac())));
            }

            if (fangThoughtsTween.Tweening)
            {
                fangThoughts.gameObject.SetActive(true);
                fangThoughtsRect.anchoredPosition = fangThoughtsStart + new Vector2(0, -120 * (1 - Dratavex.Math.curve(fangThoughtsTween.getFrac())));
                backFader.alpha = fangThoughtsTween.getFrac();
            }

            // A back press only counts once the thought line has fully arrived. attemptingToClose
            // is cleared at the end of every update, so an earlier press is dropped.
            if(fangThoughtsTween.Finished && attemptingToClose)
            {
                seenOneYet = true;
                fadeOutTween.startIn(0);
                exitTween.startIn(2);
                photoPost.gameObject.SetActive(false);
                textPost.gameObject.SetActive(false);
                fangThoughts.gameObject.SetActive(false);
                backFader.alpha = 0;
            }

            


        }
        else
        {
            // A change of hitzone first fades the old outline out. The new one is activated only
            // after DeactivateOldHitzone has cleared activeHitzone, which happens when outlineFrac
            // reaches 0.
            if (cursor.CurrentHitZone != activeHitzone)
            {
                if (activeHitzone)
                {
                    animatingOutlineArrival = false;
                }
                else
                {
                    ActivateNewHitzone(cursor.CurrentHitZone);
                    animatingOutlineArrival = true;

                }
            }
            if (animatingOutlineArrival)
            {
                // At 10 per second, the outline goes from 0 to full in about 0.1 s.
                outlineFrac += Time.deltaTime * 10;
                if (outlineFrac >= 1)
                    outlineFrac = 1;
            }
            else
            {
                outlineFrac -= Time.deltaTime * 10;
                if (outlineFrac <= 0)
                {
                    outlineFrac = 0;
                    DeactivateOldHitzone();
                }
            }

            outlineRenderer.fadeMode = false;
            outlineRenderer.intensity = outlineFrac;

            //If an object is fully outlined and we press X, we go into the close up mode
            if (outlineFrac >= 1 && Scr_InputMaster.Instance.Player.GetButtonDown("MGPressCross"))
            {
                zoomMode = true;
                cursor.gameObject.SetActive(false);
                LayerEffectRenderer.refreshActiveShots();
                fadeInTween.startIn();
                photoPostTween.startIn(15f/60f);
                textPostTween.startIn(25f / 60f);
                fangThoughtsTween.startIn(55f / 60f);

                int dataIndex = activeHitzone.dataIndex - 1; // 0 is none

                var data = posts[dataIndex];
                // posts and photos share the index. Example: dataIndex 3 reads posts[2] and
                // photos[2], loads texture AuditoriumPhoto3 and dialogue key 38.
                var photoData = photos[dataIndex];
                // The first character of the handle is dropped before the avatar lookup.
                var avatarSprite = SocialMediaMsgController.AvatarImageFromHandle(data.Handle.Substring(1));
                SocialMediaMsgController.ResizeNewBubble(textPost.gameObject, data.Message, textPost, 0f, true);
                textPost.PassNames(data.DisplayName, data.Handle);
                textPost.PassStats(data.Replies, data.Retweets, data.Likes);

                textPostAvatarSlot.sprite = avatarSprite;

                photoPost.nameField.text = photoData.DisplayName + "  " + photoData.Handle;
                photoPost.photoField.texture = Resources.Load<Texture2D>("AuditoriumPhoto" + activeHitzone.dataIndex);
                photoPost.AvatarContainer.sprite = avatarSprite;

                fangThoughts.text = spreadsheetDialogue.GetContent((activeHitzone.dataIndex + npcBarkOffset).ToString());
            }

            if (exitTween.active)
            {
                exitFader.alpha = exitTween.getFrac();
            }

            // Triangle ends the minigame only outside zoom mode and after at least one close-up.
            if (Scr_InputMaster.Instance.Player.GetButtonDown("MGPressTriangle") && seenOneYet)
            {
                FinishMinigame(-1);
            }
        }
        // Clearing the flag here makes BackPressed a request that lasts one update.
        attemptingToClose = false;
    }

    private bool attemptingToClose = false;

    public void BackPressed()
    {
        attemptingToClose = true;
    }

}
