using UnityEngine;

/// <summary>
/// Each field holds one menu vibration asset; an unassigned field stays null.
/// </summary>
[CreateAssetMenu(fileName = "UI Haptics Manifest", menuName = "ScriptableObjects/UI Haptics Manifest", order = 10)]
public class SO_UIHapticsManifest : ScriptableObject
{
	// choice haptics
	public SO_OneShotGamepadFeedback choiceHover; // choice hover
	/// <summary>
	/// Plays repeatedly while a choice fills, so it should be short.
	/// </summary>
	public SO_OneShotGamepadFeedback choiceFillTick; // choice fill tick
	public SO_OneShotGamepadFeedback choicePop; // choice pop
	public SO_OneShotGamepadFeedback choiceEvolve; // choice evolve

	// settings menu haptics
	public SO_OneShotGamepadFeedback settingsMove; // settings move
	/// <summary>
	/// Tab changes and list left and right moves each have their own asset, so they can feel
	/// different.
	/// </summary>
	public SO_OneShotGamepadFeedback settingsChangeTab; // settings change tab
	public SO_OneShotGamepadFeedback settingsListLeft; // settings list left
	public SO_OneShotGamepadFeedback settingsListRight; // settings list right

}
