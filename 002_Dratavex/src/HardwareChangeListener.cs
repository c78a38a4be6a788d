using UnityEngine;
using UnityEngine.Events;
using Rewired;

/// <summary>
/// Listens for Input hardware change (ie keyboard prompts to joystick prompts, vice versa), and fires UnityEvents to the appropriate method. Use for switching between prompt UI objects such as keyboard UI elements and joystick prompt UI elements.
/// </summary>
[AddComponentMenu("Input/Hardware Change Listener")]
public class HardwareChangeListener : MonoBehaviour
{
    /// <summary>
    /// Do something when hardware changes to any joystick device. Runs once on set, then only when mode changes. Place in UnityEvent. OnEnable, this should NOT be fired (as OnDisable, the user's keyboard or joystick mode does not change). However, when the player connects or disconnects a joystick, or changes the keyboard model, this should be fired.
    /// </summary>
    public UnityEvent onSetJoystickMode;

    /// <summary>
    /// Do something when hardware changed to any keyboard/mouse combo device. Runs once on set, then only when mode changes. Place in UnityEvent. OnEnable, this should NOT be fired (as OnDisable, the user's keyboard or joystick mode does not change). However, when the player connects or disconnects a joystick, or changes the keyboard model, this should be fired. Place in UnityEvent.
    /// </summary>
    public UnityEvent onSetKbmMode;

    public UnityEvent onSetKeyboardMode;
    public UnityEvent onSetMouseMode;

    /// <summary>
    /// Both properties call GetLastActiveController with a null check, like FireCurrentMode.
    /// </summary>
    public bool isKeyboardMouseMode => ReInput.controllers.GetLastActiveController()?.type == ControllerType.Keyboard || ReInput.controllers.GetLastActiveController()?.type == ControllerType.Mouse;
    public bool isJoystickMode => ReInput.controllers.GetLastActiveController()?.type == ControllerType.Joystick;

    public void OnEnable()
    {
        FireCurrentMode();
    }

    public void OnDisable()
    {
    }

    public void OnHardwareTypeChanged()
    {
        FireCurrentMode();
    }

    /// <summary>
    /// Invokes the events for the last active controller type: keyboard and mouse each also fire
    /// the combined event, and other types or no controller fire nothing.
    /// </summary>
    public void FireCurrentMode()
    {
        Controller lastController = ReInput.controllers.GetLastActiveController();
        if (lastController == null)
        {
            return;
        }

        switch (lastController.type)
        {
            case ControllerType.Keyboard:
                onSetKeyboardMode?.Invoke();
                onSetKbmMode?.Invoke();
                
                break;
            case ControllerType.Mouse:
                onSetMouseMode?.Invoke();
                onSetKbmMode?.Invoke();
                break;
            case ControllerType.Joystick:
                onSetJoystickMode?.Invoke();
                break;
            default:
                break;
        }
    }
}
