using System;
using System.Collections.Generic;
using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// A Rewired Action caller. Use this to set up after every menu fade transition. This is in its own component vs. part of the ElementListPage component as it is useful for holding an action as other types of calls, unrelated to ElementListPage (ie. a UI screen that cannot go back, a HelpPrompt, NavPrompt hardware icon display is changing between keyboard/joystick, etc.). <see cref="RewiredActionButtonDownListener"/> is, for instance, useful for registering multiple controller inputs to a function call, and is bound to a Button OnClick event.
/// </summary>
public abstract class RewiredActionElement : MonoBehaviour
{
    public delegate void RewiredActionCallback(int actionId);

    public RewiredActionCallback onActionChanged;

    [Header("References")]
    public CanvasGroup canvasGroup;

    [Header("Input")]
    /// <summary>
    /// Rewired Action Element, default -1.
    /// </summary>
    [SerializeField, RewiredAction]
    public int _rewiredAction = -1;

    /// <summary>
    /// Function callback. Attach it in Unity's editor for event.
    /// </summary>
    [SerializeField] public UnityEvent onActionChangedEvent;

    /// <summary>
    /// The bindings of the action: controller type, element and axis range.
    /// </summary>
    public List<RewiredActionElementPair> pairs = new List<RewiredActionElementPair>();

    /// <summary>
    /// Rewired player.
    /// </summary>
    public Player _player;
    /// <summary>
    /// Resolves Rewired player 0 on first access and caches it.
    /// </summary>
    public Player player
    {
        get
        {
            if (_player == null)
                _player = ReInput.players.GetPlayer(0);

            return _player;
        }
    }

    public int RewiredAction
    {
        get
        {
            return _rewiredAction;
        }
        set
        {
            SetAction(value);
        }
    }

    /// <summary>
    /// Sets new action, and invokes onActionChanged for receiving scripts, and onActionChangedEvent for inspector event.
    /// </summary>
    public void SetAction(int newActionId)
    {
        _rewiredAction = newActionId;
        onActionChanged?.Invoke(RewiredAction);
        onActionChangedEvent?.Invoke();
    }
}
