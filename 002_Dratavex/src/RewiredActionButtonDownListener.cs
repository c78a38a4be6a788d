using Rewired;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Caller for Rewired Button Action. This may be bound to a Button component's OnClick function, or used in the onActionChanged event.
/// </summary>
[AddComponentMenu("UI/Rewired Action Button Down Listener")]
public class RewiredActionButtonDownListener : RewiredActionElement
{
    public UnityEvent onSubmit;
    public bool fired = false;

    /// <summary>
    /// Fires on the frame the action is pressed, and only while the CanvasGroup is interactable.
    /// </summary>
    public void Update()
    {
        if(player.GetButtonDown(_rewiredAction) && canvasGroup.interactable){
            onSubmit.Invoke();
        }
    }
}
