/*
 * Runs a doomscrolling minigame as a chain of phases: a short delay, a fading prompt, then three
 * scrolling stages in which the player's scroll distance drives progress. MinigameUpdate calls the
 * current phase's update, then compares populationFieldClose's y position with scrollThreshold for
 * that phase. Once it is past that value, NextPhase calls the following phase's start method,
 * which sets phase itself. Entering Prompting fills three parallax layers with social media
 * bubbles. Later phases shake them harder and add blur and vignette, and the last one takes over
 * the scrolling and fades to black before finishing the minigame.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using Rewired;

public class E201DoomScroll : Scr_MinigameControl
{
    public Phase phase;
    public enum Phase
    {
        Start,
        Prompting,
        ScrollingStart,
        ScrollingBreakdown,
        ScrollingFillScreen,
        Finished
    }

    private float startTime;
    public float startDelay = 2f;
    [SerializeField] private string rewiredVerticalAxis = "UIVertical"; //the action in rewired

    public List<GameObject> bubbles;

    /// <summary>
    /// Indexed by (int)phase, so it holds one entry for each phase from Start through
    /// ScrollingFillScreen. The first and last entries are huge because those phases advance by
    /// their own timer or fade instead. Finished has no entry, which is why MinigameUpdate returns
    /// before reaching the threshold check in that phase.
    /// </summary>
    private float[] scrollThreshold = new float[] { 10000000000000f, 700, 7000, 17000, 100000000000000f };

    private float lastBubbleTime;

    private Player rewiredPlayer;

    private SimpleTween promptArrival = new SimpleTween(1f);
    private SimpleTween promptDisappear = new SimpleTween(1f);
    private SimpleTween vignetteTween = new SimpleTween(8f);
    private SimpleTween blurTween = new SimpleTween(6f);
    private SimpleTween fadeBlackTween = new SimpleTween(0.5f);
    private SimpleTween autoScrollTween = new SimpleTween(6f);

    public View mainView;
    public Transform populationFieldFar;
    public Transform populationFieldMid;
    public Transform populationFieldClose;
    public GameObject promptIcon;
    public Image black;
    public Image blur;


    public AudioClip phoneTapLoop;

    public AudioClip clockTickLoop;
    public AudioClip swipeClip;

    public AudioClip doomscrollRiser;

    public AudioClip AmbienceFrom107;

    public Image vignette;

    public AnimationCurve blurCurve;

    private Material blurMaterial;
    private float midPointBlur;

    public override int NumEndings => 1;

    private float moveMultiplier = 7f;

    /// <summary>
    /// Bubbles spawn at least this far below their layer's origin. RemoveBubbles destroys a bubble
    /// once its position plus the layer's offset rises more than this magnitude (2000) above the
    /// layer's parent origin.
    /// </summary>
    private float bubbleOffset = -2000;

    /// <summary>
    /// Scales the second blur ramp in ScrollingFillScreenUpdate, which is added on top of the blur
    /// reached at the end of ScrollingBreakdown.
    /// </summary>
    private float fullScreenBlurMultiplier = 1.7f;


    /// <summary>
    /// Frames spent in ScrollingFillScreen. It is added to every layer's per-frame movement, so the
    /// automatic scroll keeps speeding up.
    /// </summary>
    private int autoScrollCount = 0;

    protected override void BeginGameplay()
    {
        SetupRewired();
        Initialize();
    }

    private void SetupRewired()
    {
        rewiredPlayer = ReInput.players.GetPlayer(0);
    }

    private void DebugClean()
    {
    }

    /// <summary>
    /// Puts the game into Start, stamps startTime (which StartUpdate measures startDelay against)
    /// and replaces bubbles with an empty list.
    /// </summary>
    private void Initialize()
    {
        phase = Phase.Start;
        startTime = GameTime.time;
        lastBubbleTime = GameTime.time;
        bubbles = new List<GameObject>();

        ViewController.ChangeShotToInstant(mainView);
        CallBark("8");
    }

    //Manager of all phases
    protected override void MinigameUpdate()
    {
        // While paused, no phase update, threshold check or bubble shaking happens.
        if (Mgr_PlayState.IsPaused()) return;

        switch (phase)
        {
            case Phase.Start:
                StartUpdate();
                break;
            case Phase.Prompting:
                PromptingUpdate();
                break;
            case Phase.ScrollingStart:
                ScrollingStartUpdate();
                break;
            case Phase.ScrollingBreakdown:
                ScrollingBreakdownUpdate();
                break;
            case Phase.ScrollingFillScreen:
                ScrollingFillScreenUpdate();
                break;
            // Finished returns before the threshold lookup because scrollThreshold has no entry
            // for index 5.
            case Phase.Finished:
                return;
        }
        //check for scroll threshold

        if(populationFieldClose.localPosition.y > scrollThreshold[(int)phase])
        {
            NextPhase();
            return;
        }

        UpdateBubbles();
    }

    /// <summary>
    /// Only disables the player's scroller on all three layers; ScrollingFillScreenUpdate then
    /// moves the layers itself each frame.
    /// </summary>
    private void AutoScroll()
    {
        populationFieldClose.GetComponent<TouchpadAndJoystickScroller>().enabled = false;
        populationFieldMid.GetComponent<TouchpadAndJoystickScroller>().enabled = false;
        populationFieldFar.GetComponent<TouchpadAndJoystickScroller>().enabled = false;
    }

    //go to next phase things
    private void NextPhase()
    {
        //new bubble counter for new phase
        lastBubbleTime = GameTime.time;

        //move onto next phase stuff
        switch (phase)
        {
            // Each case calls the start method of the following phase. Those methods set phase
            // themselves, so the next MinigameUpdate dispatches to the new phase's update.
            case Phase.Start:
                PromptingStart();
                break;
            case Phase.Prompting:
                ScrollingStartStart();
                break;
            case Phase.ScrollingStart:
                ScrollingBreakdownStart();
                break;
            case Phase.ScrollingBreakdown:
                ScrollingFillScreenStart();
                break;
            case Phase.ScrollingFillScreen:
                Finished();
                break;
            default:
                return;
        }
}

    /// <summary>
    /// Shakes first, then removes bubbles that have scrolled past the cut-off, for all three layers
    /// on every unpaused frame.
    /// </summary>
    private void UpdateBubbles()
    {
        ShakeBubbles(populationFieldClose);
        ShakeBubbles(populationFieldMid);
        ShakeBubbles(populationFieldFar);

        RemoveBubbles(populationFieldClose);
        RemoveBubbles(populationFieldMid);
        RemoveBubbles(populationFieldFar);
    }

    /// <summary>
    /// The far, mid and close layers get increasingly large steps and scales, so far bubbles are
    /// small and packed tightly while close ones are large and sparse.
    /// </summary>
    private void GenerateAllBubbles()
    {
        GenerateFieldBubbles(populationFieldFar, 800, 0.3f, 0.55f);
        GenerateFieldBubbles(populationFieldMid, 1300, 0.65f, 0.95f);
        GenerateFieldBubbles(populationFieldClose, 5000, 1.6f, 1.8f);
    }

    /// <summary>
    /// Places bubbles from the top of the layer downwards until runningY covers 99% of the layer's
    /// height.
    /// </summary>
    private void GenerateFieldBubbles(Transform populationField, float YStep, float sizeMin, float sizeMax)
    {
       
        float sizeX = populationField.GetComponent<RectTransform>().sizeDelta.x;
        float sizeY = populationField.GetComponent<RectTransform>().sizeDelta.y;
        float runningY = 0f;
        float progressRatio = 0f;

        var messages = Mgr_Progression.RetrieveSocialMediaMessages("201MG").ToArray();

        var r = new System.Random();
        while (progressRatio < 0.99f)
        {
            //determine progress ratio
             progressRatio = runningY / sizeY;

            // While runningY is still 0, the step uses a quarter of YStep, so the first bubble
            // lands near the top.
            if(progressRatio == 0)
            {
                runningY += Dratavex.Math.WeightedRandom((float)(YStep/4), 3) * (1 - progressRatio);
            }
            else
            {
                // Each step is scaled by (1 - progressRatio), so spacing shrinks further down.
                // Example: with YStep 5000 at ratio 0.5, the step is half of WeightedRandom(5000,
                // 3).
                runningY += Dratavex.Math.WeightedRandom((float)YStep, 3) * (1 - progressRatio);
            }
            
            //determine bubble count
            int meaningless = (int)(((1 - progressRatio) * 3) + 1);

            // x is shifted by half the width so the random value is centred on the layer. y lies
            // bubbleOffset below the layer origin, plus the running depth.
            Vector3 spawnPos = new Vector3(Dratavex.Math.WeightedRandom(sizeX, meaningless) - sizeX / 2, bubbleOffset - runningY, 1);
            float scale = Dratavex.Math.WeightedRandom((float)(sizeMax - sizeMin), 2) + sizeMin;

            // Author and message text are picked independently, so a bubble's name and handle need
            // not match the message they came with.
            int authorIndex = r.Next(0, messages.Length - 1);
            string name = messages[authorIndex].DisplayName;
            string handle = messages[authorIndex].Handle;
            int messageIndex = r.Next(0, messages.Length - 1);
            string message = messages[messageIndex].Message;
            int replies = -1;
            int likes = -1;
            int retweets = -1;

            GameObject newBubble = Instantiate(Resources.Load("SocialMediaOverlay", typeof(GameObject))) as GameObject;
            newBubble.transform.SetParent(populationField, false);
            newBubble.transform.localScale = new Vector3(scale, scale, 1);
            newBubble.transform.localPosition = spawnPos;
            bubbles.Add(newBubble);

            //Bubble now exists. We need to swap the text out with the appropriate name.
            SocialMediaPost post = newBubble.GetComponent<SocialMediaPost>();

            SocialMediaMsgController.ResizeNewBubble(newBubble, message, post, 0f, true);

            //prettify
            if (scale > 1f)
            {
                // Only the close layer's scale range (1.6 to 1.8) reaches above 1, so only close
                // bubbles are blurred.
                newBubble.GetComponent<SocialMediaOverlay>().Blur();
            }

            newBubble.GetComponent<SocialMediaPost>().PassNames(name, handle);
            newBubble.GetComponent<SocialMediaPost>().PassStats(replies, retweets, likes);
            // Avatars are looked up by display name. If none exists, the Blank prefab is used, its
            // text is cleared and a random sprite from MiscAvatars is assigned.
            var avatarObject = Resources.Load("PhoneAvatars/" + name);
            bool blankAvatar = false;
            if (avatarObject == null)
            {
                blankAvatar = true;
                avatarObject = Resources.Load("PhoneAvatars/Blank");
            }

            var newAvatar = Instantiate(avatarObject) as GameObject;
            newAvatar.transform.SetParent(newBubble.GetComponent<SocialMediaPost>().AvatarContainer);
            newAvatar.transform.localScale = Vector2.one;
            newAvatar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            newAvatar.GetComponent<RectTransform>().sizeDelta = new Vector2(post.AvatarSize, post.AvatarSize);
            if (blankAvatar)
            {
                newAvatar.GetComponentInChildren<TextMeshProUGUI>().text = "";
                Sprite s = GetRandomAvatar();
                newAvatar.GetComponent<Image>().sprite = s;
            }
        }
    }

    private void ShakeBubbles(Transform populationField)
    {
        // Start and Prompting keep bubbles still; every later phase jitters them.
        if (phase <= Phase.Prompting) return;

        // The enum value sets the jitter distance: 2 units in ScrollingStart, 3 in
        // ScrollingBreakdown and 4 in ScrollingFillScreen.
        float difficultyMultiplier = (float)phase;
        System.Random r = new System.Random();
        foreach (Transform bubble in populationField)
        {
            Vector3 pos = bubble.localPosition;
            // Next(0, 4) returns 0 to 3, so each bubble moves one step in one of four directions
            // every frame.
            switch (r.Next(0, 4))
            {
                case 0:
                    bubble.localPosition = new Vector3(pos.x, pos.y - difficultyMultiplier);
                    break;
                case 1:
                    bubble.localPosition = new Vector3(pos.x, pos.y + difficultyMultiplier);
                    break;
                case 2:
                    bubble.localPosition = new Vector3(pos.x - difficultyMultiplier, pos.y);
                    break;
                case 3:
                    bubble.localPosition = new Vector3(pos.x + difficultyMultiplier, pos.y);
                    break;
            }
        }
    }

    private void RemoveBubbles(Transform populationField)
    {
        foreach(Transform bubble in populationField)
        {
            // Example: with the layer at y 3000, the cut-off is -3000 + 2000 = -1000, so a bubble
            // at local y -900 is destroyed. Unity defers Destroy to the end of the frame, so
            // removing while iterating the children does not disturb the loop.
            if(bubble.localPosition.y > -populationField.localPosition.y - bubbleOffset)
            {
                Destroy(bubble.gameObject);
            }
        }
    }

    public void StartUpdate()
    {
        ViewController.ChangeShotToInstant(mainView);

        // Start leaves by this timer rather than by scrolling, calling PromptingStart directly
        // instead of NextPhase.
        if (GameTime.time > startTime + startDelay)
        {
            PromptingStart();
        }
    }

    /// <summary>
    /// Bubbles are generated only here, once, on entering Prompting.
    /// </summary>
    public void PromptingStart()
    {
        WipeBark();
        phase = Phase.Prompting;
        Mgr_Audio.Instance.mainAmbienceCtrl.PlayNextClip(AmbienceFrom107, 0.5f, true);
        promptArrival.startIn(1);
        GenerateAllBubbles();
    }

    public void PromptingUpdate()
    {
        // The icon is activated every frame of Prompting, and its alpha follows the arrival tween
        // from 0 to 1.
        promptIcon.SetActive(true);
        if (promptArrival.active)
        {
            Image img = promptIcon.GetComponent<Image>();
            float frac = promptArrival.getFrac();
            Color c = img.color;
            Color newC = new Color(c.r, c.g, c.b, frac);
            img.color = newC;
        }
    }

    public void ScrollingStartStart()
    {
        Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(swipeClip);
        Mgr_Audio.Instance.mainAmbienceCtrl.PlayNextClip(clockTickLoop, 4, true);
        phase = Phase.ScrollingStart;

        promptDisappear.startIn(1);
    }

    public void ScrollingStartUpdate()
    {
        if (promptDisappear.active)
        {
            Image img = promptIcon.GetComponent<Image>();
            float frac = promptDisappear.getFrac();
            Color c = img.color;
            Color newC = new Color(c.r, c.g, c.b, 1 - frac);
            img.color = newC;
            // active is read again after getFrac, so the icon is switched off once the tween
            // reports it has ended.
            if (!promptDisappear.active)
            {
                promptIcon.SetActive(false);
            }
        }
    }

    public void ScrollingBreakdownStart()
    {
        Mgr_Audio.Instance.mainMusicCtrl.PlayNextClip(doomscrollRiser, 3f, true);
        phase = Phase.ScrollingBreakdown;

        // Copies the material so that setting _Size changes only this Image and not the shared
        // material asset.
        blur.material = new Material(blur.material);
        blurMaterial = blur.material;

        blur.gameObject.SetActive(true);
        // Blur and vignette both start at zero and ramp up over blurTween and vignetteTween.
        blurMaterial.SetFloat("_Size", 0f);
        blurTween.startIn();

        vignette.material.SetFloat("_IntensityAmt", 0);
        vignette.gameObject.SetActive(true);
        vignetteTween.startIn();
    }

    public void ScrollingBreakdownUpdate()
    {
        if (blurTween.active)
        {
            // The blur reaches half of blurCurve's value here. ScrollingFillScreenStart later
            // stores whatever value it reached as midPointBlur.
            blurMaterial.SetFloat("_Size", blurCurve.Evaluate(blurTween.getFrac()) * 0.5f);
        }

        if (vignetteTween.active)
        {
            vignette.material.SetFloat("_IntensityAmt", blurCurve.Evaluate(vignetteTween.getFrac()));
        }
        // Pins the vignette at full intensity once its tween is done, whatever blurCurve's last
        // value is.
        if (vignetteTween.Finished)
        {
            vignette.material.SetFloat("_IntensityAmt", 1);
        }
    }

    public void ScrollingFillScreenStart()
    {
        // A fresh tween replaces the breakdown blur tween, so the second ramp starts from zero
        // even if the first has not ended.
        blurTween = new SimpleTween(2);
        blurTween.startIn(0f);

        fadeBlackTween.startIn(4.5f);

        // Example: if the breakdown ramp ended at 0.5, the fill-screen blur goes from 0.5 up to
        // 0.5 + 1.7 times blurCurve's final value.
        midPointBlur = blurMaterial.GetFloat("_Size");
        phase = Phase.ScrollingFillScreen;

        //disable the scrolling
        AutoScroll();
    }

    public void ScrollingFillScreenUpdate()
    {
        if (blurTween.active)
        {
            blurMaterial.SetFloat("_Size", midPointBlur + blurCurve.Evaluate(blurTween.getFrac()) * fullScreenBlurMultiplier);
        }

        // The vignette tween from ScrollingBreakdown keeps running here if it had not finished.
        if (vignetteTween.active)
        {
            vignette.material.SetFloat("_IntensityAmt", blurCurve.Evaluate(vignetteTween.getFrac()));
        }

        if (vignetteTween.Finished)
        {
            vignette.material.SetFloat("_IntensityAmt", 1);
        }

        if (fadeBlackTween.active)
        {
            black.color = new Color(0, 0, 0, fadeBlackTween.getFrac());

            // Reaching near-opaque black ends the minigame through NextPhase, which calls
            // Finished.
            if(black.color.a >= 0.99)
            {
                NextPhase();
            }
        }

        // Auto-scroll speeds up by one unit per frame. Example: on the tenth frame the close, mid
        // and far layers move 60, 35 and 20 units, keeping their parallax order.
        autoScrollCount += 1;

        populationFieldClose.localPosition = new Vector3(populationFieldClose.localPosition.x, populationFieldClose.localPosition.y + 50 + autoScrollCount, populationFieldClose.localPosition.z);
        populationFieldMid.localPosition = new Vector3(populationFieldMid.localPosition.x, populationFieldMid.localPosition.y + 25 + autoScrollCount, populationFieldMid.localPosition.z);
        populationFieldFar.localPosition = new Vector3(populationFieldFar.localPosition.x, populationFieldFar.localPosition.y + 10 + autoScrollCount, populationFieldFar.localPosition.z);
    }

    public void Finished()
    {
        Mgr_Audio.Instance.mainMusicCtrl.CutAll(0.1f, 2f);
        Mgr_Audio.Instance.mainAmbienceCtrl.CutAll(0.1f, 2f);

        FinishMinigame(-1);
    }

    public override void ChooseRandomEnding()
    {
        FinishMinigame(-1);
    }

    private Object[] avatars = null;

    /// <summary>
    /// MiscAvatars sprites are loaded on the first call and cached in avatars. Random.Range with
    /// int arguments excludes the upper bound, so the index falls inside the array.
    /// </summary>
    public Sprite GetRandomAvatar()
    {

        if (avatars == null)
        {
            avatars = Resources.LoadAll("MiscAvatars", typeof(Sprite));

        }

        int index = UnityEngine.Random.Range(0, avatars.Length);
        return avatars[index] as Sprite;
    }
}
