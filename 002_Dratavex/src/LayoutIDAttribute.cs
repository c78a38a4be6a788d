/*
 * Unity PropertyAttribute that stores a Rewired ControllerType for the field it marks.
 */
using Rewired;
using UnityEngine;

public class LayoutIDAttribute : PropertyAttribute
{
    public ControllerType controllerType;
}
