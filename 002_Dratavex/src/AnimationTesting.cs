/*
 * Test harness for a Spine character rig. It loads the skeleton data from the assigned character
 * asset into a SkeletonAnimation, scales and centres the rig in the camera view, and fills the
 * skin and animation dropdowns. The UI callbacks then change skin, animation, frame rate and
 * looping. RefreshCurrentRig runs from Start and from OnValidate, but it only rebuilds when the
 * character's data asset differs from the one already on the rig. While animationSequence has
 * entries, the play button, the loop toggle and the Spine Complete event all replay that whole
 * sequence instead of the single dropdown animation. Update writes the current track 0 time and
 * duration to a text readout.
 */
using System.Collections.Generic;
using UnityEngine;
using TMPro;
using UnityEngine.UI;
using Spine;
using Spine.Unity;

public class AnimationTesting : MonoBehaviour
{
    /// <summary>
    /// Source of the skeleton data and of the animationsMap that PlayAnimSequence looks names up
    /// in; RefreshCurrentRig logs an error and does nothing while this or the rig is unassigned.
    /// </summary>
    [SerializeField]
    SO_Character characterAsset = null;

    #region References
    #region SpineObjects
    [SerializeField]
    private SkeletonAnimation skeletonAnimation = null;

    /// <summary>
    /// World point that RecenterRig moves the centre of the skeleton's bounds onto.
    /// </summary>
    [SerializeField]
    public Transform rigCentrePoint = null;
    #endregion
    #region UI
    [Space(), Header("Spine rig controls")]

    [SerializeField]
    private TMP_Dropdown animSkinsDropdown = null;

    [SerializeField]
    private TMP_Dropdown animNameDropdown = null;
    /// <summary>
    /// Keys into characterAsset.animationsMap; any entry switches play, loop and completion
    /// handling to whole-sequence playback. RefreshCurrentRig empties it whenever a different
    /// character is loaded.
    /// </summary>
    [SerializeField]
    private string[] animationSequence = new string[0];

    [SerializeField]
    private TMP_Dropdown fpsDropdown = null;

    [SerializeField]
    private Toggle loopToggle = null;

    [SerializeField]
    private Button playButton = null;

    [SerializeField]
    private TextMeshProUGUI animStateReadout = null;
    #endregion
    #endregion

    [SerializeField]
    private bool showGizmoOutline = false;

    /// <summary>
    /// Fetched lazily on the first FPS dropdown change, from the same GameObject as the
    /// SkeletonAnimation.
    /// </summary>
    private SkeletonAnimationFixedTimestep fixedTimeStep;

    
    private void Start()
    {
        // Runs before the Complete subscription below, so the first rig load and sequence start
        // happen without the completion handler attached.
        RefreshCurrentRig();

        if (animationSequence.Length > 0)
        {
            PlayAnimSequence();
        }
        else
        {
            // With no sequence, the toggle starts out matching the rig's own loop flag, and the
            // play button is enabled only when that flag is off.
            loopToggle.isOn = skeletonAnimation.loop;
            CheckPlayButtonEnabled();
        }

        skeletonAnimation.AnimationState.Complete += OnSpineAnimationComplete;
    }
    private void OnValidate()
    {
        // OnValidate also runs in the editor on inspector edits, and RefreshCurrentRig returns
        // early when the data asset is unchanged, so repeated edits cost little.
        RefreshCurrentRig();

        if (Application.isPlaying && animationSequence.Length > 0)
        {
            PlayAnimSequence();
        }
    }
    private void OnEnable()
    {
        // Paired with the RemoveListener in OnDisable, so a disable and enable cycle never
        // registers the handler twice.
        loopToggle.onValueChanged.AddListener(UiToggleLoop);
    }
    private void Update()
    {
        string skeletonName = skeletonAnimation.skeletonDataAsset.name;
        string animationName = skeletonAnimation.AnimationName;
        // GetCurrent(0) gives null when track 0 is empty, and there is nothing to show then.
        TrackEntry currentEntry = skeletonAnimation.AnimationState.GetCurrent(0);
        if (currentEntry == null)
        {
            return;
        }
        float animTime = currentEntry.AnimationTime;
        // Duration comes from looking up AnimationName in the skeleton data, while the time comes
        // from the live track entry. With 0.42 s into a 1.25 s clip, the readout shows "(0.4 /
        // 1.3s)" at N1 formatting.
        float animDuration = skeletonAnimation.skeletonDataAsset.GetAnimationStateData().SkeletonData.FindAnimation(animationName).Duration;
        animStateReadout.text = $"[{skeletonName}] {animationName} ({animTime:N1} / {animDuration:N1}s)";
    }
    private void OnDisable()
    {
        loopToggle.onValueChanged.RemoveListener(UiToggleLoop);
    }
    private void OnDestroy()
    {
        skeletonAnimation.AnimationState.Complete -= OnSpineAnimationComplete;
    }

    #region UI Interaction Callbacks
    /// <summary>
    /// Reads the dropdown's current value rather than newVal, so it also works when called directly
    /// from RefreshCurrentRig.
    /// </summary>
    public void UiAnimSkinsDropdownSelection(int newVal)
    {
        string selectedSkinName = animSkinsDropdown.options[animSkinsDropdown.value].text;
        skeletonAnimation.Skeleton.SetSkin(selectedSkinName);
        // Resetting to setup pose makes the new skin's attachments show straight away instead of
        // keeping slots from the previous skin.
        skeletonAnimation.Skeleton.SetToSetupPose();
    }
    public void UiAnimNameDropdownSelection(int newVal)
    {
        string selectedAnimName_andDuration = animNameDropdown.options[animNameDropdown.value].text;
        // Options are shaped as "name (1.23s)", so the name is the text before the last space; a
        // name with no space after it makes Substring throw.
        string selectedAnimName = selectedAnimName_andDuration.Substring(0, selectedAnimName_andDuration.LastIndexOf(' '));
        // SetAnimation on track 0 replaces whatever is playing there, looping according to the
        // toggle.
        skeletonAnimation.AnimationState.SetAnimation(0, selectedAnimName, loopToggle.isOn);
    }
    public void UiFpsDropdownSelection(int newVal)
    {
        if (fixedTimeStep == null)
        {
            fixedTimeStep = skeletonAnimation.GetComponent<SkeletonAnimationFixedTimestep>();
        }
        string selectedFpsValue = fpsDropdown.options[fpsDropdown.value].text;

        // A numeric label switches to fixed-step playback at that rate; for example "30" gives
        // frameDeltaTime 1/30 ≈ 0.0333 s. The SkeletonAnimation itself is disabled while the
        // fixed-step component is on.
        if (int.TryParse(selectedFpsValue, out int result))
        {
            fixedTimeStep.frameDeltaTime = 1.0f / result;
            fixedTimeStep.enabled = true;
            skeletonAnimation.enabled = false;
        }
        else if (selectedFpsValue.ToUpper().Contains("MAX") || selectedFpsValue.ToUpper() == "NO CAP")
        {
            fixedTimeStep.enabled = false;
            skeletonAnimation.enabled = true;
        }
        else
        {
            Debug.LogError("Unrecognised value in FPS dropdown: " + selectedFpsValue + ".");
        }
    }
    public void UiToggleLoop(bool newValue)
    {
        // The toggle's isOn already holds the new value here. In sequence mode it is read later by
        // OnSpineAnimationComplete to decide whether to restart.
        if (animationSequence.Length > 0)
        {
            PlayAnimSequence();
        }
        else
        {
            // Restarts the current animation with the new loop setting (UiPlayButton reads
            // loopToggle.isOn), then stores it on the rig and disables the play button while
            // looping.
            UiPlayButton();
            skeletonAnimation.loop = newValue;
            CheckPlayButtonEnabled();
        }
    }
    /// <summary>
    /// In single-animation mode this restarts AnimationName on track 0 from the beginning.
    /// </summary>
    public void UiPlayButton()
    {
        if (animationSequence.Length > 0)
        {
            PlayAnimSequence();
        }
        else
        {
            skeletonAnimation.AnimationState.SetAnimation(0, skeletonAnimation.AnimationName, loopToggle.isOn);
        }
    }
    #endregion

    #region SpineCallbacks
    /// <summary>
    /// Subscribed in Start and unsubscribed in OnDestroy. It has an effect only in sequence mode.
    /// </summary>
    public void OnSpineAnimationComplete(TrackEntry trackEntry)
    {
        if (animationSequence.Length > 0)
        {
            // The sequence restarts only when the entry now current on the event's track reports
            // IsComplete and the loop toggle is on. Otherwise the queued parts just finish.
            if (skeletonAnimation.AnimationState.GetCurrent(trackEntry.TrackIndex).IsComplete)
            {
                if (loopToggle.isOn)
                {
                    PlayAnimSequence();
                }
            }
        }
    }
    #endregion

    
    ///Reset displayed value on skeleton data asset, update skins and animations, and position the rig
    private void RefreshCurrentRig()
    {
        // Both references are needed for every step below, so the refresh is abandoned with an
        // error log when either is missing.
        if (skeletonAnimation == null || characterAsset == null)
        {
            Debug.LogError("The Spine rig or character SO are null! I can't *work* like this!");
            return;
        }
        // Same asset means the rig is already loaded for this character, so nothing is rebuilt and
        // animationSequence is left as it is.
        if (skeletonAnimation.skeletonDataAsset == characterAsset.skeletonDataAsset)
        {
            return;
        }

        // Sequence names belong to the previous character's animationsMap, so they are dropped
        // before switching data.
        animationSequence = new string[0];

        SkeletonDataAsset newRigData = characterAsset.skeletonDataAsset;
        skeletonAnimation.skeletonDataAsset = newRigData;

        if (skeletonAnimation.skeletonDataAsset != null)
        {
            // Atlas assets and the data asset are cleared so that GetSkeletonData(true) below
            // reloads them rather than reusing cached data.
            foreach (AtlasAssetBase aab in skeletonAnimation.skeletonDataAsset.atlasAssets)
            {
                if (aab != null) aab.Clear();
            }
            skeletonAnimation.skeletonDataAsset.Clear();
        }
        skeletonAnimation.skeletonDataAsset.GetSkeletonData(true);
        // Initialize(true) rebuilds the skeleton from the new data. LateUpdate then builds the
        // mesh, which RecenterRig needs for its bounds.
        skeletonAnimation.Initialize(true);
        skeletonAnimation.LateUpdate();

        RecenterRig();
        RepopulateAnimSkinsDropdown();
        RepopulateAnimNameDropdown();

        // Applies whatever the freshly filled dropdowns now show, so the rig's skin and playing
        // animation match the UI.
        UiAnimSkinsDropdownSelection(animSkinsDropdown.value);
        UiAnimNameDropdownSelection(animNameDropdown.value);
    }
    
    ///Destroys current skins and options, and replaces with skins "in" current character
    ///Also sets dropdown to display skin currently on rig
    private void RepopulateAnimSkinsDropdown()
    {
        animSkinsDropdown.ClearOptions();

        // Falls back to initialSkinName when the skeleton has no active skin yet.
        string currentSkinName = (skeletonAnimation.Skeleton.Skin == null) ?
            skeletonAnimation.initialSkinName :
            skeletonAnimation.Skeleton.Skin.Name;
        // Counter tracks the index of each skin as it is added. If no name matches, index 0 is
        // shown. For example, with skins default, red and blue and current skin red,
        // indexToDisplay becomes 1.
        int counter = -1;
        int indexToDisplay = 0;
        List<string> newOptionsList = new List<string>();
        foreach (Skin skin in skeletonAnimation.skeletonDataAsset.GetSkeletonData(true).Skins)
        {
            newOptionsList.Add(skin.Name);
            counter += 1;
            if (skin.Name == currentSkinName)
            {
                indexToDisplay = counter;
            }
        }

        animSkinsDropdown.AddOptions(newOptionsList);
        // Sets the value without firing onValueChanged; RefreshCurrentRig applies the selection
        // itself afterwards.
        animSkinsDropdown.SetValueWithoutNotify(indexToDisplay);
    }
    
    ///Destroys current animations and options
    ///Also replaces them
    private void RepopulateAnimNameDropdown()
    {
        animNameDropdown.ClearOptions();
        List<string> newOptionsList = new List<string>();
        foreach (Spine.Animation anim in characterAsset.skeletonDataAsset.GetAnimationStateData().SkeletonData.Animations)
        {
            // The "name (1.23s)" label format is what UiAnimNameDropdownSelection parses, taking
            // the text before the last space as the name.
            newOptionsList.Add($"{anim.Name} ({anim.Duration:N2}s)");
        }
        animNameDropdown.AddOptions(newOptionsList);
    }
    
    ///With the bones of a Rig set up, this attempts to centralise the rig and scale it
    ///(This needs objects to be added to the parent node of the skeleton animator, it doesn't overlay child objects)
    ///These values can be manually set on a per-rig basis
    private void RecenterRig()
    {
        MeshFilter mf = skeletonAnimation.GetComponent<MeshFilter>();
        // Bounds are recalculated from the mesh built by the LateUpdate call in RefreshCurrentRig.
        mf.sharedMesh.RecalculateBounds();
        Bounds meshBounds = mf.sharedMesh.bounds;
        float worldHeightAsPercent = 0.8f;
        // Scales the rig so its mesh height fills 80% of the orthographic view height. For
        // example, orthographicSize 5 gives a 10-unit view, so a 4-unit-tall mesh gets scale 10 ×
        // 0.8 / 4 = 2.
        float newScale = ((Camera.main.orthographicSize * 2) * (worldHeightAsPercent)) / meshBounds.size.y;
        skeletonAnimation.transform.localScale = new Vector3(newScale, newScale, 1);
        
        float[] placeholder = new float[0];
        float x, y, width, height;
        skeletonAnimation.skeleton.GetBounds(out x, out y, out width, out height,ref placeholder);
        Vector3 charCenter = rigCentrePoint.position;
        // Skeleton bounds are in local space, so their centre (x + width/2, y + height/2) is
        // scaled and subtracted. For example, x −1, width 2, y 0, height 4 at scale 2 gives an
        // offset of (0, 4), placing the transform 4 units below rigCentrePoint.
        charCenter -= newScale * (new Vector3(width * 0.5f + x, height * 0.5f + y));
        skeletonAnimation.transform.position = charCenter;
    }
    /// <summary>
    /// The play button is disabled only in single-animation mode while looping, because a looping
    /// animation never needs restarting.
    /// </summary>
    private void CheckPlayButtonEnabled()
    {
        if (animationSequence.Length > 0)
        {
            playButton.interactable = true;
        }
        else
        {
            playButton.interactable = !loopToggle.isOn;
        }
    }
    
    ///Goes through, in order, a stack of animation names, and plays each in sequence
    private void PlayAnimSequence()
    {
        // Rig looping is turned off and all tracks are cleared, so the sequence starts fresh.
        // Looping is then handled by OnSpineAnimationComplete.
        skeletonAnimation.loop = false;
        skeletonAnimation.AnimationState.ClearTracks();
        for (int i = 0; i < animationSequence.Length; i++)
        {
            // An animationSequence name missing from animationsMap makes this dictionary lookup
            // throw.
            CharacterAnimation ca = characterAsset.animationsMap[animationSequence[i]];
            for (int j = 0; j < ca.animationParts.Count; j++)
            {
                // Every part of every listed animation is queued on track 0, non-looping with
                // delay 0, so each plays after the one before it.
                skeletonAnimation.AnimationState.AddAnimation(0, ca.animationParts[j], false, 0);
            }
        }
    }

    #region Gizmos
    #endregion
}
