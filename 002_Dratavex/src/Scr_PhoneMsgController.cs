/*
 * Builds a chat-style message log inside msgContainer, one prefab per bubble, name tag, avatar or
 * typing indicator. NewPhoneMessage sends each line to one of these: a special bubble (warning,
 * read receipt, prompt), a media bubble, an immediate text bubble, or a typing-indicator coroutine
 * that later adds the bubble or removes itself. All spawn methods share currentContainerHeight as
 * the running bottom of the content, and GetNextBubbleYPos adds padding according to newSpeaker,
 * which NewPhoneMessage sets before any spawn. Height changes are eased by LerpContentSize, which
 * then updates the scroller bounds. On a language change every bubble is rebuilt from its stored
 * speaker and tag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Rewired;
using Dratavex;

public class Scr_PhoneMsgController : MonoBehaviour
{
    /// <summary>
    /// Set to whichever instance was enabled last; OnDisable and OnDestroy clear it only if it
    /// still points at that instance.
    /// </summary>
    private static Scr_PhoneMsgController activeInstance;
    public static Scr_PhoneMsgController ActiveInstance {
        get{ return activeInstance;} 
        set{ activeInstance = value; }
    }

    /// <summary>
    /// Matched case-sensitively against the raw speaker; a match makes bubbles right-aligned ("R"
    /// prefabs) with no name tag or avatar.
    /// </summary>
    private List<string> playableNames = new List<string>() {"FANG", "Fang"};

    public RectTransform msgContainer;
    private bool playableChar = false;

    public TouchpadAndJoystickScroller myScroller;

    public AudioClip blipClip;

    /// <summary>
    /// Layout sizes in UI units: single-line text bubbles get a fixed height (80 for special
    /// bubbles), wider text wraps at maxBubbleWidth, and the gap above a bubble is 36 for the same
    /// speaker or 24 plus a 66 name-tag slot for a new speaker.
    /// </summary>
    private float singleLineHeight = 160f;
    private float miniLineHieght = 80f;
    private float maxBubbleWidth = 1060f;
    private float sameSpeakerPadding = 36f;
    private float newSpeakerPadding = 24f;
    private float nameTagHeight = 66f;
    /// <summary>
    /// Set by NewPhoneMessage before any spawn and read by GetNextBubbleYPos and SpawnPhoneBubble,
    /// so it must be current when they run.
    /// </summary>
    private bool newSpeaker; 
    private string lastPhoneSpeaker;
    /// <summary>
    /// Running content height; each element is placed at negative anchored y equal to the padded
    /// height before it, then the height grows by that element's height.
    /// </summary>
    private float currentContainerHeight;
    public AnimationCurve messageBumpCurve;
    private float messageBumpDuration = 0.15f;
    /// <summary>
    /// Copied from NewPhoneMessage's oldMessageFlag and kept until the next call, so a bubble
    /// spawned later by the typing coroutine uses the value from its own message.
    /// </summary>
    private bool ignoreAnims;

    private bool blankAvatar;
    /// <summary>
    /// The last avatar spawned; later bubbles from the same speaker move it down so it lines up
    /// with the newest bubble.
    /// </summary>
    private RectTransform newestAvatar;

    /// <summary>
    /// Held in a field because the typing coroutine spawns the bubble after a delay and reads the
    /// content then.
    /// </summary>
    private string bubbleContent;
    private float displayRectWidth = 1110f;
    private float displayRectHeight = 1410f;

    private float hesitationTime = 5f;
    private GameObject lastBubble;
    /// <summary>
    /// Kept so SkipDotDotDot can stop the typing coroutine and so OnEnable can pass the same
    /// enumerator to StartCoroutine again after Unity stopped it on disable.
    /// </summary>
    private IEnumerator currentCoroutine;
    /// <summary>
    /// Content shorter than this many characters is shown at once, without a typing indicator.
    /// </summary>
    private int dotDotDotLengthThreshold = 20;
    private Sprite media;

    private GameObject dotBubble;
    private bool inDotDotDot;
    private bool tabbedAwayInDotDotDot;
    /// <summary>
    /// True for a hesitation-only indicator, which ends without a message bubble.
    /// </summary>
    private bool hesitationBubble;
    private float dotBubbleHeight;
    /// <summary>
    /// Unknown until the first enable; OnEnable compares it with the current setting to catch
    /// language changes made while disabled.
    /// </summary>
    private LocalisationManager.Language lastLanguageDisplayed = LocalisationManager.Language.Unknown;

    /// <summary>
    /// The first enable has nothing to rebuild, so the language comparison is skipped once.
    /// </summary>
    private bool firstOpen = true;
    public void OnEnable() {
        // The LanguageChanged event is unsubscribed in OnDisable, so a change made while disabled
        // is picked up here on a later enable.
        if (lastLanguageDisplayed == LocalisationManager.Language.Unknown) lastLanguageDisplayed = Mgr_Settings.Language;

        ActiveInstance = this;
        if (currentCoroutine != null) StartCoroutine(currentCoroutine);

        if (Application.isPlaying) {
            if (LocalisationManager.Instance != null) LocalisationManager.Instance.LanguageChanged += OnLanguageChanged;
        }

        if (firstOpen) {
            firstOpen = false;
            return;
        }
        if (lastLanguageDisplayed != Mgr_Settings.Language && Application.isPlaying) {
            OnLanguageChanged();
        }
    }

    public void OnDisable() {
        if (ActiveInstance == this) ActiveInstance = null;
        if (Application.isPlaying) {
            if (LocalisationManager.Instance != null) LocalisationManager.Instance.LanguageChanged -= OnLanguageChanged;
        }
    }

    void Awake()
    {

    }

    /// <summary>
    /// Clears the layout, records "speaker:tag" for each child with a PhoneBubble, destroys every
    /// child (name tags and avatars included), then re-adds each message from its translated tag.
    /// Setting lastPhoneSpeaker to null makes the first rebuilt message count as a new speaker.
    /// Passing oldMessageFlag true skips animations and sounds, and the tag override keeps each
    /// bubble's original tag.
    /// </summary>
    private void OnLanguageChanged() {
        lastLanguageDisplayed = Mgr_Settings.Language;
        Reset();
        lastPhoneSpeaker = null;

        List<string> speakersAndDialog = new List<string>();
        List<Transform> targets = new List<Transform>();
        foreach (Transform child in msgContainer.transform) {
            targets.Add(child);
            var bubble = child.GetComponent<PhoneBubble>();
            if (bubble) {
                var speaker = bubble.Speaker;
                var id = bubble.xTag;
                speakersAndDialog.Add(speaker + ":" + id);
            }
        }

        foreach (Transform child in targets) {
            Destroy(child.gameObject);
        }

        foreach (var o in speakersAndDialog) {
            string id = o.Split(':')[1];
            string dialog = LocalisationManager.TranslateDialogue(id);
            NewPhoneMessage(o.Split(':')[0], dialog, true, id);
        }
    }

	/// <summary>
	/// Sets both the running height and the container's actual height to zero at once, with no
	/// easing.
	/// </summary>
	private void Reset(){
        currentContainerHeight = 0;
        msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, currentContainerHeight);
    }

    public void OnDestroy()
    {
        if (ActiveInstance == this) ActiveInstance = null;
    }

    /// <summary>
    /// Called when the view is left during a typing indicator; it marks the state and resolves the
    /// indicator at once through SkipDotDotDot.
    /// </summary>
    public void TabAway(){
        if (inDotDotDot){
            tabbedAwayInDotDotDot = true;
            SkipDotDotDot();
        }
    }

    /// <summary>
    /// Ends an active typing indicator early and runs the same resolution as the coroutine's
    /// timeout. The hesitation path skips the coroutine's second wait.
    /// </summary>
    public void SkipDotDotDot(){
        if (!inDotDotDot){
            return;
        }

        Destroy(dotBubble);
        StopCoroutine(currentCoroutine);
        currentCoroutine = null;
        inDotDotDot = false;
        if(hesitationBubble){
                        // The gap term equals the padding used when the indicator was placed, so
                        // the height returns to its earlier value: at 500 with same-speaker
                        // padding 36 and an indicator 100 tall, the height was 636 and drops by
                        // 136 back to 500.
                        var dotAdjustment = dotBubbleHeight + (GetNextBubbleYPos(true) - currentContainerHeight);
            currentContainerHeight -= dotAdjustment;
            StartCoroutine( LerpContentSize(currentContainerHeight));
            InkMaster.ActiveInstance.WaitingForDotDotDotBubble = false;
            if(Mgr_Settings.Autoplay){
                InkMaster.ActiveInstance.Continue(false);
            }
        }else{
            // Passes the indicator height so SpawnPhoneBubble frees the indicator's space before
            // placing the real bubble there.
            SpawnPhoneBubble(true, dotBubbleHeight);
        }
    }
    
    /// <summary>
    /// Sends one line of dialogue to the right spawner. The warning, read and prompt branches
    /// return before the speaker is tracked, so the next normal message compares against the
    /// speaker from before them. A media line skips the typing delay.
    /// </summary>
    public void NewPhoneMessage(string speaker, string content, bool oldMessageFlag = false, string tagOverride = null){
        ignoreAnims = oldMessageFlag;
        media = null;
        if (msgContainer.childCount < 1)
        {
            // An empty container means layout starts again from the top.
            currentContainerHeight = 0;
        }
        newSpeaker = false;
        // A hesitation marker only shows an indicator for a random 0.5 to 2.25 seconds; during
        // time travel nothing is shown.
        if (content.Contains("HESITATIONBUBBLE")){
            if (Mgr_PlayState.IsTimeTravelling()) return;

            hesitationTime = Random.Range(0.5f, 2.25f);
            currentCoroutine = SpawnDotDotDotBubble(true, hesitationTime);
            StartCoroutine(currentCoroutine);
            return;
        }
        if (content.Contains("MEDIA:")){
            // Everything in the content other than the "MEDIA:" marker is used as the media lookup
            // key.
            string filename = content.Replace("MEDIA:", "").Trim();
            media = Mgr_Phone.GetMediaFor(filename);
        }
        bubbleContent = content;
        if(speaker.ToLower().Contains("warning")){
            SpawnSpecialBubble("warning", tagOverride);
            return;
        }
        // Any casing of "read" with surrounding spaces becomes a read receipt that always shows
        // "Read".
        if(content.ToLower().Trim() == "read"){
            bubbleContent = "Read";
            SpawnSpecialBubble("readreceipt", tagOverride);
            return;
        }
        if(speaker.ToLower().TrimStart().Contains("prompt")){
            SpawnSpecialBubble("prompt", tagOverride);
            return;
        }

        if (lastPhoneSpeaker != speaker.Trim())
        {
            newSpeaker = true;
            // Updated only when the speaker changes, so consecutive messages from one speaker keep
            // the same alignment.
            playableChar = playableNames.Contains(speaker);
        }
        
        lastPhoneSpeaker = speaker;

        if (media != null){
            SpawnPhoneBubble(false, 0f, tagOverride, media);
            return;
        }

        // Old messages, an inactive container, the player's own lines, time travel and short lines
        // all skip the typing delay.
        if(ignoreAnims || !msgContainer.gameObject.activeInHierarchy || playableChar || Mgr_PlayState.IsTimeTravelling() || content.Length < dotDotDotLengthThreshold) {
            SpawnPhoneBubble(false, 0f, tagOverride);
            return;
        }

        // Delay grows with length: a 100-character line waits 0.5 + 1 × a random factor in [0.08,
        // 2), so from 0.58 to 2.5 seconds.
        hesitationTime = 0.5f + content.Length * 0.01f * Random.Range(0.08f, 2f);
        currentCoroutine = SpawnDotDotDotBubble(false, hesitationTime);
        StartCoroutine(currentCoroutine);

    }

    //Dot dot dot for human speakers (non PC)
    IEnumerator SpawnDotDotDotBubble(bool hesitation = false, float waitTime = 4f){
        // Shows a typing indicator below the content, waits, then removes it and either spawns the
        // pending bubble or, for a hesitation, frees its space and lets the story continue.
        // InkMaster's WaitingForDotDotDotBubble stays true the whole time the indicator is up.
        inDotDotDot = true;
        tabbedAwayInDotDotDot = false;
        hesitationBubble = hesitation;
        dotBubble = Instantiate(Resources.Load("DotDotDotBubble", typeof(GameObject))) as GameObject;
        dotBubble.transform.SetParent(msgContainer.transform);
        dotBubble.transform.position = Vector2.zero;
        // SetParent keeps the world transform by default, so scale is reset to fit the container.
        dotBubble.transform.localScale = Vector2.one;
        dotBubbleHeight = dotBubble.GetComponent<RectTransform>().sizeDelta.y; 

        InkMaster.ActiveInstance.WaitingForDotDotDotBubble = true;
        dotBubble.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -GetNextBubbleYPos(true));

        currentContainerHeight = GetNextBubbleYPos(true) + dotBubbleHeight;
        StartCoroutine( LerpContentSize(currentContainerHeight));
        GetComponent<AudioSource>().PlayOneShot(blipClip, 0.5f);
        yield return new PausableWaitForSeconds(waitTime);

        // If the view was left during the wait, the indicator has already been resolved by
        // SkipDotDotDot and only the flag is cleared.
        if (tabbedAwayInDotDotDot){
            tabbedAwayInDotDotDot = false;
        }else{
            Destroy(dotBubble);
            //Delete/move back dotdot
            if(hesitationBubble){
                var dotAdjustment = dotBubbleHeight + (GetNextBubbleYPos(true) - currentContainerHeight);
                currentContainerHeight -= dotAdjustment;
                StartCoroutine( LerpContentSize(currentContainerHeight));
                InkMaster.ActiveInstance.WaitingForDotDotDotBubble = false;
                // After a hesitation, autoplay waits the same time again before continuing the
                // story.
                yield return new PausableWaitForSeconds(waitTime);
                if(Mgr_Settings.Autoplay){
                    InkMaster.ActiveInstance.Continue(false);
                }
            }else{
                SpawnPhoneBubble(true, dotBubbleHeight);
            }
        }
        currentCoroutine = null;
        inDotDotDot = false;
    }

    /// <summary>
    /// Instantiates a text or media bubble and sizes it, which also places it. It sets the bubble's
    /// tag, its previous height and its speaker. It then adds or moves the name tag and avatar and
    /// grows the container. Every placement reads currentContainerHeight, so the height is updated
    /// last.
    /// </summary>
    void SpawnPhoneBubble(bool followingDotDotDot = false, float dotDotDotSize= 0f, string tagOverride = null, Sprite media = null){
        if (followingDotDotDot)
        {
            // Removes the indicator's height plus its padding, as in SkipDotDotDot, so the bubble
            // takes the indicator's slot.
            var dotAdjustment = dotDotDotSize + (GetNextBubbleYPos(true) - currentContainerHeight);
            currentContainerHeight -= dotAdjustment;
            InkMaster.ActiveInstance.WaitingForDotDotDotBubble = false;
        }

        string speechBubble = media != null? "MediaBubble":"PhoneBubble";
        GameObject newBubble;
        if(playableChar){
            newBubble = Instantiate(Resources.Load(speechBubble + "R", typeof(GameObject))) as GameObject;
        }else{
            newBubble = Instantiate(Resources.Load(speechBubble + "L", typeof(GameObject))) as GameObject;
        }

        newBubble.transform.SetParent(msgContainer.transform);
        newBubble.transform.position = Vector2.zero;
        newBubble.transform.localScale = Vector2.one;

        float height = media != null ? ResizeNewMediaBubble(newBubble, media):ResizeTextBubble(newBubble, bubbleContent);

        PhoneBubble bubble = newBubble.GetComponent<PhoneBubble>();
        // Tag precedence: explicit override, then "OldMessage" for replayed lines, then the
        // story's current clip tag.
        if(tagOverride != null){
            bubble.xTag = tagOverride;
        }else if(ignoreAnims){
            bubble.xTag = "OldMessage";
        }else{
            bubble.xTag = InkMaster.ActiveInstance.ClipList.CurrentTag;
        }
        // Stores the content height before this bubble.
        bubble.PreviousYPos = currentContainerHeight;
        bubble.Speaker = lastPhoneSpeaker;

        // The name tag is placed from the height before this bubble, inside the 66-unit slot that
        // GetNextBubbleYPos reserves above a new speaker's bubble.
        if (newSpeaker && !playableChar)
        {
            SpawnNameTag(lastPhoneSpeaker);
        }
        
        if (newSpeaker && !playableChar)
        {
            SpawnAvatar(lastPhoneSpeaker);           
        }else if (!newSpeaker && !playableChar)
        {
            if(newestAvatar == null){
                SpawnAvatar(lastPhoneSpeaker);
            }

            // Old-message chunks and replays snap the avatar into place; live messages ease it
            // down to the new bubble's top.
            if (InkMaster.ActiveInstance.OldMessagesChunk || ignoreAnims)
            {
                newestAvatar.anchoredPosition = new Vector2(newestAvatar.anchoredPosition.x, -GetNextBubbleYPos(false));
            } else
            {
                StartCoroutine(LerpAvatarDown(-GetNextBubbleYPos(false)));
            }
        }

        currentContainerHeight = GetNextBubbleYPos(false) + height;

        if (ignoreAnims || !msgContainer.gameObject.activeInHierarchy)
        {
            msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, currentContainerHeight);
        } else
        {
            StartCoroutine(LerpContentSize(currentContainerHeight));
        }
        lastBubble = newBubble;
        if (!ignoreAnims) {
            GetComponent<AudioSource>().PlayOneShot(blipClip, 0.5f);
        }
        // The autoplay timer restarts only for bubbles that followed a typing indicator, since the
        // story waited on that indicator.
        if(Mgr_Settings.Autoplay && !Mgr_PlayState.IsTimeTravelling() && followingDotDotDot){
            InkMaster.ActiveInstance.StartNewAutoplayTimer(-1f);
        }
    }

    /// <summary>
    /// Spawns a "&lt;type&gt;Bubble" prefab with mini sizing and no name tag or avatar, and stores
    /// the type as its speaker. NewPhoneMessage clears newSpeaker before calling this, so these
    /// bubbles always get the 36-unit same-speaker gap.
    /// </summary>
    void SpawnSpecialBubble(string type, string tagOverride = null){
        GameObject newBubble;
        newBubble = Instantiate(Resources.Load(type.ToLower() + "Bubble", typeof(GameObject))) as GameObject;

        newBubble.transform.SetParent(msgContainer.transform);
        newBubble.transform.position = Vector2.zero;
        newBubble.transform.localScale = Vector2.one;

        float height = ResizeTextBubble(newBubble, bubbleContent, true);

        PhoneBubble bubble = newBubble.GetComponent<PhoneBubble>();
        if(tagOverride != null){
            bubble.xTag = tagOverride;
        }else if(ignoreAnims){
            bubble.xTag = "OldMessage";
        }else{
            bubble.xTag = InkMaster.ActiveInstance.ClipList.CurrentTag;
        }
        bubble.PreviousYPos = currentContainerHeight;
        bubble.Speaker = type.ToLower();

        currentContainerHeight = GetNextBubbleYPos(false) + height;

        if (ignoreAnims || !msgContainer.gameObject.activeInHierarchy)
        {
            msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, currentContainerHeight);
        } else
        {
            StartCoroutine(LerpContentSize(currentContainerHeight));
        }
        lastBubble = newBubble;
        if (!ignoreAnims) {
            GetComponent<AudioSource>().PlayOneShot(blipClip, 0.5f);
        }
    }
    
    /// <summary>
    /// Measures the text unwrapped first. Narrower than 1060, it keeps its natural width and gets
    /// the fixed 160 or 80 height. Wider, it wraps at 1060 and uses the wrapped height. At exactly
    /// 1060 the measured width and height are kept. Player bubbles are shifted 50 units left.
    /// </summary>
    float ResizeTextBubble(GameObject newBubble, string content, bool mini = false)
    {
        TextMeshProUGUI text = newBubble.GetComponentInChildren<TextMeshProUGUI>();
        RectTransform bubbleRect = newBubble.GetComponent<RectTransform>();

        text.font = LocalisationManager.currentFont;
        text.text = content;
        text.enableWordWrapping = false;
        text.ForceMeshUpdate();
        float height = text.preferredHeight;
        float width = text.preferredWidth;
        if (width < maxBubbleWidth)
        {
            height = mini? miniLineHieght:singleLineHeight;
        }
        else if (width > maxBubbleWidth)
        {
            text.enableWordWrapping = true;
            text.ForceMeshUpdate();
            width = maxBubbleWidth;
            height = text.preferredHeight;
        }

        bubbleRect.sizeDelta = new Vector2(width, height);
        if(playableChar){
            bubbleRect.anchoredPosition = new Vector2(-50, -GetNextBubbleYPos(false));
        }else{
            bubbleRect.anchoredPosition = new Vector2(0, -GetNextBubbleYPos(false));
        }

        return height;
    }

    /// <summary>
    /// Width is always 1060 and height follows the sprite's aspect: a 1920×1080 sprite gives 1060 ×
    /// 0.5625 = 596.25.
    /// </summary>
    float ResizeNewMediaBubble(GameObject newBubble, Sprite media)
    {
        RectTransform bubbleRect = newBubble.GetComponent<RectTransform>();
        newBubble.transform.Find("Image").GetComponent<Image>().sprite = media;

        float mediaRatio = media.rect.height/media.rect.width;
        float width = maxBubbleWidth;
        float height = width * mediaRatio;
       
        bubbleRect.sizeDelta = new Vector2(width, height);
        if(playableChar){
            bubbleRect.anchoredPosition = new Vector2(-50, -GetNextBubbleYPos(false));
        }else{
            bubbleRect.anchoredPosition = new Vector2(0, -GetNextBubbleYPos(false));
        }

        return height;
    }

    /// <summary>
    /// A new speaker adds 24 + 66, and the dotDotDot flag gives the same result either way: at
    /// height 500 this returns 590. Otherwise it returns 536.
    /// </summary>
    float GetNextBubbleYPos(bool dotDotDot = false)
    {
        if (newSpeaker && !playableChar && !dotDotDot){
            return currentContainerHeight + newSpeakerPadding + nameTagHeight;
        }
        if(newSpeaker){
            return currentContainerHeight + newSpeakerPadding + nameTagHeight;
        }else{
            return currentContainerHeight + sameSpeakerPadding;
        }
    }

    public void SpawnNameTag(string speaker)
    {
        GameObject newTag = Instantiate(Resources.Load("PhoneNameTag", typeof(GameObject))) as GameObject;
        newTag.transform.SetParent(msgContainer.transform);

        newTag.transform.localScale = Vector2.one;
        // Sits 24 units below the previous content, above the bubble, which starts 90 below.
        newTag.GetComponent<RectTransform>().anchoredPosition = new Vector2(65, -(currentContainerHeight + newSpeakerPadding));
        string name = speaker.ToUpper();
        // Names of three or more characters become capitalised ("FANG" becomes "Fang"); names of
        // one or two characters stay upper case.
        if (name.Length > 2){
            name = name[0] + name.Substring(1).ToLower();
        }

        TextMeshProUGUI[] texts = newTag.GetComponentsInChildren<TextMeshProUGUI>();
        foreach (TextMeshProUGUI text in texts)
        {
            text.font = LocalisationManager.currentFont;
            text.text = name;
        }
    }

    /// <summary>
    /// Uses the sprite "&lt;speaker in lower case&gt;Avatar" if it exists. Otherwise it uses a
    /// blank avatar that shows the whole speaker string when it is two characters long, or else its
    /// first character.
    /// </summary>
    public void SpawnAvatar(string speaker)
    {
        Object avatarToLoad = Resources.Load("PhoneAvatars/Avatar");
        Sprite avatarSprite = Resources.Load<Sprite>(speaker.ToLower() + "Avatar");

        if (avatarSprite == null)
        {
            blankAvatar = true;
            avatarToLoad = Resources.Load("PhoneAvatars/Blank");
        } else
        {
            blankAvatar = false;
        }
        

        GameObject newAvatar = Instantiate(avatarToLoad) as GameObject;
        newAvatar.transform.SetParent(msgContainer.transform);

        newAvatar.transform.localScale = Vector2.one;
        newAvatar.GetComponent<RectTransform>().anchoredPosition = new Vector2(-20, -GetNextBubbleYPos(false));
        if (blankAvatar)
        {
            if (speaker.Length == 2) {
                newAvatar.GetComponentInChildren<TextMeshProUGUI>().text = speaker;
            } else {
                newAvatar.GetComponentInChildren<TextMeshProUGUI>().text = speaker[0].ToString();
            }
        }else
        {
            newAvatar.GetComponent<Image>().sprite = avatarSprite;
        }

        newestAvatar = newAvatar.GetComponent<RectTransform>();
    }

    /// <summary>
    /// Copies this object's own size, then sets the container to that width and zero height;
    /// currentContainerHeight is left unchanged.
    /// </summary>
    public void SetOverrideSize(){
        displayRectHeight = GetComponent<RectTransform>().sizeDelta.y;
        displayRectWidth = GetComponent<RectTransform>().sizeDelta.x;
        msgContainer.sizeDelta = new Vector2(displayRectWidth, 0);
    }

    public void SetStandardSize(){

    }

    /// <summary>
    /// Eases the container height over 0.15 seconds along messageBumpCurve, with time normalised to
    /// 0–1, then snaps to the exact value. While paused, each step waits one extra frame.
    /// </summary>
    IEnumerator LerpContentSize(float finalSize)
    {
        float time = 0;
        float evalFactor = 1 / messageBumpDuration;
        Vector2 startSize = msgContainer.sizeDelta;
        float bumpSize = finalSize - startSize.y;
        while (time <= messageBumpDuration)
        {
            if(Mgr_PlayState.IsPaused()) {
                yield return new WaitForEndOfFrame();
            }
            float eval = 0;
            eval = messageBumpCurve.Evaluate(time * evalFactor);

            time += Time.deltaTime;

            msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, startSize.y + bumpSize * eval);
            yield return new WaitForEndOfFrame();
        }

        msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, finalSize);
        float scrollWindowHeight = myScroller.transform.parent.GetComponent<RectTransform>().sizeDelta.y;
        float containerHeight = msgContainer.GetComponent<RectTransform>().sizeDelta.y;

        // Scroll range runs from -(container − window) to 0: content 3000 tall in a 1410 window
        // gives -1590 to 0.
        myScroller.DefineBounds(-containerHeight + scrollWindowHeight, 0);
    }

    /// <summary>
    /// Eases the newest avatar to the given y in the same way as LerpContentSize; if the avatar was
    /// destroyed, a new one is spawned first.
    /// </summary>
    IEnumerator LerpAvatarDown(float goToPosY)
    {
        float time = 0;
        float evalFactor = 1 / messageBumpDuration;
        if (newestAvatar == null)
        {
            SpawnAvatar(lastPhoneSpeaker);
        }
            
        Vector2 startPos = newestAvatar.anchoredPosition;
        float bumpSize = goToPosY - startPos.y;
        while (time <= messageBumpDuration)
        {
            if(Mgr_PlayState.IsPaused()) {
                yield return new WaitForEndOfFrame();
            }
            float eval = 0;
            eval = messageBumpCurve.Evaluate(time * evalFactor);

            time += Time.deltaTime;

            newestAvatar.anchoredPosition = new Vector2(newestAvatar.anchoredPosition.x, startPos.y + (bumpSize * eval));
            yield return new WaitForEndOfFrame();
        }
        newestAvatar.anchoredPosition = new Vector2(newestAvatar.anchoredPosition.x, goToPosY);
    }

    /// <summary>
    /// Destroys every child but leaves currentContainerHeight and lastPhoneSpeaker as they were;
    /// NewPhoneMessage zeroes the height when it finds the container empty.
    /// </summary>
    public void Clear(){
        foreach(Transform bubble in msgContainer){
            Destroy(bubble.gameObject);
        }
    }

    /// <summary>
    /// Walks back through earlier siblings, skipping name tags, avatars and indicators that have no
    /// PhoneBubble. It returns the trimmed speaker of the nearest bubble, or null if there is none.
    /// The transform passed in must be a child of msgContainer.
    /// </summary>
    public string GetPreceedingSpeaker(Transform bubble){
        for(int i = bubble.transform.GetSiblingIndex() - 1; i >= 0; i--){
            Transform possibleBubble = msgContainer.GetChild(i);
            if(possibleBubble.GetComponent<PhoneBubble>() == null){
                continue;
            }else{
                return possibleBubble.GetComponent<PhoneBubble>().Speaker.Trim();
            }
        }
        return null;
    }
}
