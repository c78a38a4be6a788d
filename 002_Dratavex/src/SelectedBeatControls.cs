/*
 * Holds the UI references used to edit the selected beat: a type label, dropdowns for view, spine
 * and animation, and inputs for beat frame and group. It also links to the timeline renderer, the
 * music video and a face-button toggle group.
 */
using UnityEngine;

public class SelectedBeatControls : MonoBehaviour
{
    public GameObject Canvas;
    public MusicVideo MusicVideo;

    public TMPro.TextMeshProUGUI TypeLabel;
    public TMPro.TMP_Dropdown ViewDropdown;
    public TMPro.TMP_Dropdown SpineDropdown;
    public TMPro.TMP_Dropdown AnimationDropdown;

    public TMPro.TextMeshProUGUI BeatFrameLabel;
    public TMPro.TMP_InputField BeatFrameInput;

    public BeatmapRendererSelectable BeatmapRendererSelectable;
    public UiFaceButtonToggleGroup FaceToggleGroup;

    public TMPro.TextMeshProUGUI GroupLabel;
    public TMPro.TMP_InputField GroupInput;

    /// <summary>
    /// Per-view arrays, indexed by the view's dropdown position.
    /// </summary>
    private int[] lastSpineIndexByViewIndex;
    private int[] lastAnimationIndexByViewIndex;

    /// <summary>
    /// One animation dropdown entry, pairing a Spine animation with its name, display label and
    /// performance setting.
    /// </summary>
    public class AnimationOption
    {
        public string Name;
        public string DropdownLabel;
        public Spine.Animation Animation;
        public PerformanceAnimationSetting Setting;
    }
}
