using UnityEngine;
using UnityEngine.Events;
using Rewired;

/// <summary>
/// This component listens for input on a Rewired Controller and trigger a callback when an element is updated.
/// </summary>
[AddComponentMenu("Input/Controller Element Listener")]
public class ControllerElementListener : Interactable
{
    /// <summary>
    /// Callback for element update.
    /// </summary>
    /// <param name="controller">Rewired Controller that is calling the update.</param>
    /// <param name="elementIdentifierId">The identifier of the element that is updated.</param>
    public delegate void ElementUpdateCallback(Controller controller, int elementIdentifierId);

    /// <summary>
    /// Starts with an empty delegate so it can be invoked without a null check.
    /// </summary>
    public ElementUpdateCallback onElementUpdated = delegate { };

    public Controller _controller = null;
    public int _elementId = -1;
    public bool _buttonHeld = false;

    public bool _listenForInput = false;

    public UnityEvent onStartHolding;
    public UnityEvent onStopHolding;

    public Controller controller { get => _controller; set => _controller = value; }
    public int elementId { get => _elementId; set => _elementId = value; }
    public bool buttonHeld { get => _buttonHeld; set => _buttonHeld = value; }
    public bool canReceiveInput { get => _listenForInput; set => _listenForInput = value; }

    /// <summary>
    /// While the button is held, fires the element and start-holding callbacks on every frame, not
    /// only on the first press.
    /// </summary>
    public void Update()
    {

        // A negative element id means nothing is bound, and input is not polled.
        if (_elementId >= 0)
        {
            if (_listenForInput)
            {
                // Detect controller element changes
                if (_controller.GetButton(_elementId))
                {
                    _buttonHeld = true;
                    onElementUpdated(_controller, _elementId);
                    onStartHolding.Invoke();
                }
                else
                {
                    if (_buttonHeld)
                    {
                        _buttonHeld = false;
                        onStopHolding.Invoke();
                    }
                }
            }
            else
            {
                // When not listening, waits for the button to be released before listening again,
                // so a press already held is not counted.
                if (!_controller.GetButton(_elementId))
                {
                    _buttonHeld = false;
                    onStopHolding.Invoke();
                    _listenForInput = true;
                }
            }
        }
    }

    /// <summary>
    /// Result from Rewired editor dialog sets the controller+element identifier data.
    /// Call this from UnityEvent in prompt component.
    /// </summary>
    /// <param name="map">The result of an ActionElementMap selection dialog. Can be null if dialog is canceled.</param>
    public void SetElement(ActionElementMap map)
    {
        // On cancel, the binding is cleared but the listening flag keeps its previous value.
        if (map == null) // Dialog canceled
        {
            _controller = null;
            _elementId = -1;
            return;
        }
        _controller = map.controller;
        _elementId = map.elementIdentifierId;
        _listenForInput = true;
    }

    /// <summary>
    /// Clears the current controller and element data.
    /// </summary>
    public void ClearElement()
    {
        _controller = null;
        _elementId = -1;
    }

    /// <summary>
    /// Sets the controller and element data.
    /// </summary>
    /// <param name="controller">Rewired Controller to set as source.</param>
    /// <param name="elementId">The index of the element to listen for updates.</param>
    public void SetElement(Controller controller, int elementId)
    {
        _controller = controller;
        _elementId = elementId;
    }
}
