using UnityEngine;

/// <summary>
/// A Rewired Action PropertyAttribute that is used to tell the Inspector to display a dropdown to select a Rewired Action.
/// </summary>
public class RewiredActionAttribute : PropertyAttribute {}
