using System;
using Rewired;

/// <summary>
/// One binding of a Rewired action: the kind of controller, the element on it and the part of the
/// axis that triggers the action.
/// </summary>
[Serializable]
public class RewiredActionElementPair
{
    public ControllerType controllerType;
    public int elementIdentifierId;
    public AxisRange axisRange;

    public RewiredActionElementPair(ControllerType controllerType, int elementIdentifierId, AxisRange axisRange)
    {
        this.controllerType = controllerType;
        this.elementIdentifierId = elementIdentifierId;
        this.axisRange = axisRange;
    }
}
