/*
 * Switches a prompt between joystick and keyboard/mouse layouts and forwards the triggered action
 * to a Button or a Rewired listener. Awake saves the layout group's padding, and Start wires the
 * event and defaults to joystick mode. JoystickMode and KeyboardMouseMode then toggle the Button,
 * the Rewired listener and the alpha of the listed graphics.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///     This component shows and hides UI prompts depending on the connected hardware, and executes an event when the
///     related action is performed.
///     For example, "Press X                 (X)" for controller and "Press             (Enter)" for keyboard/mouse.
/// </summary>
[RequireComponent(typeof(HardwareChangeListener))]
[AddComponentMenu("Input/Kbm Button Joystick Prompt")]
public class KbmButtonJoystickPrompt : MonoBehaviour
{
    [Header("References")] public HardwareChangeListener changeListener;

    public LayoutGroup buttonGroup;
    public Button button;
    public RewiredActionButtonDownListener rewiredListener;
    public List<Graphic> hideOnJoystick;

    [Header("Events")] public UnityEvent onClickedOrPressedButton;

    public RectOffset initialOffset;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Awake()
    {
        // Both modes assign new RectOffset objects, so this saved reference keeps the original
        // padding values to rebuild from.
        this.initialOffset = this.buttonGroup.padding;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Start()
    {
        this.onClickedOrPressedButton.AddListener(this.FireAction);
        this.JoystickMode();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void FireAction()
    {
        // The Button's click handlers take priority. Only when there is no Button does the Rewired
        // submit event fire.
        if (this.button != null)
            this.button.onClick.Invoke();
        else
            this.rewiredListener.onSubmit.Invoke();
    }


    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void JoystickMode()
    {
        if (this.button != null) this.button.enabled = false;
        foreach (var i in this.hideOnJoystick)
        {
            var c = i.color;
            c.a = 0;
            i.color = c;
        }

        // In joystick mode, input comes through the Rewired listener, which keyboard/mouse mode
        // turns off again.
        this.rewiredListener.enabled = true;
        this.buttonGroup.padding = new RectOffset(
            this.initialOffset.left, this.initialOffset.right,
            this.initialOffset.top * 1, this.initialOffset.bottom * 1);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void KeyboardMouseMode()
    {
        if (this.button != null) this.button.enabled = true;
        foreach (var i in this.hideOnJoystick)
        {
            var c2 = i.color;
            c2.a = 1;
            i.color = c2;
        }

        this.rewiredListener.enabled = false;
        // Top padding shrinks by 2 and bottom padding grows by 2, so 10/10 becomes 8/12. Total
        // height stays the same while the content moves up.
        this.buttonGroup.padding = new RectOffset(this.initialOffset.left, this.initialOffset.right,
            this.initialOffset.top - 2, this.initialOffset.bottom + 2);
    }
}
