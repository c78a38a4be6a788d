using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine.Serialization;

/// <summary>
///     A small component that ties into the appropriate services to change
///     sprites depending on the selected language, or input device. It can
///     also handle animation.
/// </summary>
[ExecuteAlways]
[RequireComponent(typeof(ControllerElementListener))]
[AddComponentMenu("UI/Input Glyph")]
public class InputGlyph : MonoBehaviour
{
    [Header("Refs")] [SerializeField] public GameObject spriteObject;
    public Image sprite;

    [SerializeField] public GameObject textObject;
    public TextMeshProUGUI text;

    /// <summary>
    ///     An array of individual sprites to animate.
    /// </summary>
    [HideInInspector] public List<Sprite> animationFrames;

    [SerializeField] [HideInInspector]
    public Mode _mode;

    /// <summary>
    ///     The glyph's english name.
    /// </summary>
    public string englishName;

    /// <summary>
    ///     When this glyph switches to animation mode,
    ///     how quickly to play between its <see cref="animationFrames" />.
    /// </summary>
    [SerializeField] [HideInInspector] public float frameTime;

    public float t;
    public int frame;

    public ControllerElementListener listener;

    public Mode mode
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._mode;

        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set
        {
            this._mode = value;
            this.SetMode(value);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Awake()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void LateUpdate()
    {
        // Animation mode ignores sprite reference changes until it leaves that mode.
        if (this.mode == Mode.Animation)
        {
            this.UpdateAnimation();
        }
        else if (this.listener.spriteRef.isDirty && !MenuManager.instance.isDirtyDefer)
        {
            this.OnLanguageChanged();
            this.listener.spriteRef.isDirty = false;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnLanguageChanged()
    {
        // Text mode writes the localised glyph string; the other modes treat that string as a
        // sprite file name.
        if (this.text != null && this.mode == Mode.Text)
        {
            var str = LanguageManager.instance.GetStringGlyph(this.listener.spriteRef.key1, this.listener.spriteRef.key2);
            this.text.text = str;
        }
        else
        {
            if (this.sprite == null) return;

            var spriteFilename =
                LanguageManager.instance.GetStringGlyph(this.listener.spriteRef.key1, this.listener.spriteRef.key2);
            // The image stays hidden when the lookup gives no sprite, so a missing glyph is not
            // drawn as a blank box.
            this.sprite.enabled = false;
            this.sprite.sprite = LanguageManager.instance.GetStringSprite(spriteFilename);
            this.sprite.enabled = this.sprite.sprite != null;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnElementUpdated(Controller controller, int elementId)
    {
        // Only runs in the editor, where ExecuteAlways lets it rename the glyph key from the
        // keyboard element.
        if (Application.isPlaying)
            // not valid at runtime
            return;
        // glyph only matters for keyboard, so only prompt for keyboard
        var keyboard = ReInput.controllers.Keyboard;

        var actionElement = keyboard.GetElementById(elementId);
        if (actionElement == null)
            // action element is no longer in hardware definition; 
            //  the current element must have been deleted
        {
            this.listener.spriteRef.key1 = "glyph_missing";
            this.listener.spriteRef.key2 = "";
        }
        else
        {
            // The key is formed from the element name; for an element named Space it becomes
            // glyph_Space.
            this.listener.spriteRef.key1 = "glyph_" + actionElement.name;
            this.listener.spriteRef.key2 = "";
        }

        this.listener.spriteRef.MarkAsDirty();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateAnimation()
    {
        // Scaled time, so the animation freezes while the game is paused.
        this.t += Time.deltaTime;
        if (this.t >= this.frameTime)
        {
            this.t = 0f;
            this.SetFrame(this.frame + 1);
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetFrame(int newFrame)
    {
        this.frame = newFrame;
        // Wraps the frame counter; frame -1 with 4 frames gives index 3. An empty frame list
        // throws.
        var index = this.frame % this.animationFrames.Count;
        if (index < 0) index += this.animationFrames.Count;
        this.sprite.sprite = this.animationFrames[index];
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetMode(Mode newMode)
    {
        // The field is set directly so the setter does not call back into here.
        this._mode = newMode;

        switch (this.mode)
        {
            case Mode.Sprite:
                this.OnLanguageChanged();
                this.sprite.enabled = true;
                this.spriteObject.SetActive(true);
                this.text.enabled = false;
                this.textObject.SetActive(false);
                break;
            case Mode.Text:
                this.OnLanguageChanged();
                this.sprite.enabled = false;
                this.spriteObject.SetActive(false);
                this.text.enabled = true;
                this.textObject.SetActive(true);
                break;
            case Mode.Animation:
                // Animation mode with no sprite returns before changing any visibility.
                if (this.sprite == null)
                    return;

                this.spriteObject.SetActive(true);
                this.sprite.enabled = true;
                this.text.enabled = false;
                this.textObject.SetActive(false);
                break;
        }
    }

    /// <summary>
    ///     A glyph can be rendered as a sprite, or text depending on the hardware.
    /// </summary>
    public enum Mode
    {
        Sprite = 0,
        Text = 1,
        Animation = 2
    }
}
