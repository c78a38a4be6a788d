/*
 * Declares a people-watching minigame's inspector settings: Rewired action IDs, tags, a photo name
 * prefix, sound effects, and references to the view, cursor, camera panner and outline renderer.
 * Runtime fields cover hitzones, social-media posts and photos, tweens with their start positions,
 * and faders. NumEndings is 0, and all the methods have empty bodies.
 */
using System.Collections.Generic;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Settings;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PeopleWatchingMinigame : Scr_MinigameControl
{
    /// <summary>
    /// The RewiredAction attribute lets these ints be picked as Rewired action IDs in the
    /// inspector.
    /// </summary>
    [Header("Settings")]
    [RewiredAction]
    [SerializeField]
    public int selectRewiredAction;

    [RewiredAction]
    [SerializeField]
    public int backRewiredAction;

    [SerializeField]
    public int npcBarkOffset;

    [SerializeField]
    public string socialMediaPostTag;

    [SerializeField]
    public string socialMediaPhotoTag;

    [SerializeField]
    public string photoNamePrefix;

    /// <summary>
    /// One SFXData asset for each of three sound cues, played through sfxPlayer.
    /// </summary>
    [Header("SFX")]
    [SerializeField]
    public SFXData characterHoverSFX;

    [SerializeField]
    public SFXData socialMediaDisplaySFX;

    [SerializeField]
    public SFXData fangThoughtSFX;

    [Header("References")]
    [SerializeField]
    public View mainView;

    [SerializeField]
    public SpinnyCursor cursor;

    [SerializeField]
    public CursorPanningCamera cameraPanner;

    [SerializeField]
    public LayerEffectOutlineRenderer outlineRenderer;

    [SerializeField]
    public MouseCameraPanArrowsUI mousePanUI;

    [SerializeField]
    public SFXPlayer sfxPlayer;

    /// <summary>
    /// The hitzones the cursor can land on; activeHitzone holds the current one.
    /// </summary>
    public CursorHitzone[] hitzones;

    public bool zoomMode;

    public CursorHitzone activeHitzone;

    public bool animatingOutlineArrival;

    public float outlineFrac;

    public bool seenOneYet;

    public TextMeshProUGUI fangThoughts;

    public SocialPhotoPost photoPost;

    public SocialMediaPost textPost;

    public CanvasGroup selectFader;

    public CanvasGroup backFader;

    public CanvasGroup exitFader;

    public GameObject CloseThoughtsButton;

    public SimpleTween fadeInTween;

    public SimpleTween photoPostTween;

    public SimpleTween textPostTween;

    public SimpleTween fangThoughtsTween;

    public SimpleTween fadeOutTween;

    public SimpleTween exitTween;

    public RectTransform photoPostRect;

    public RectTransform textPostRect;

    public RectTransform fangThoughtsRect;

    /// <summary>
    /// Anchored start positions for the three panels animated by the post and thoughts tweens.
    /// </summary>
    public Vector2 photoPostStart;

    public Vector2 textPostStart;

    public Vector2 fangThoughtsStart;

    /// <summary>
    /// Two separate lists of the same data type, one for text posts and one for photos.
    /// </summary>
    public List<SocialMediaPost.Data> posts;

    public List<SocialMediaPost.Data> photos;

    public Image textPostAvatarSlot;

    public Image photoPostAvatarSlot;

    public bool attemptingToClose;

    /// <summary>
    /// Reports no endings to the base minigame controller.
    /// </summary>
    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
    }

    protected override void BeginGameplay()
    {
    }

    public void ActivateNewHitzone(CursorHitzone newHitzone)
    {
    }

    public void DeactivateOldHitzone()
    {
    }

    protected override void MinigameUpdate()
    {
    }

    public void BackPressed()
    {
    }

    public void SetFaderAlpha(CanvasGroup canvasGroup, float alpha)
    {
    }

    public void OnEnable()
    {
    }

    public void OnDisable()
    {
    }

    public void OnDestroy()
    {
    }

    public void OnPause()
    {
    }

    public void OnUnPause()
    {
    }
}
