using UnityEngine;

/// <summary>
/// A Rewired Ruleset PropertyAttribute that is used to tell the Inspector to display a dropdown to select a Rewired map enabler ruleset.
/// </summary>
public class RewiredRulesetAttribute : PropertyAttribute {}
