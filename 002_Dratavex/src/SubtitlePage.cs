/*
 * A SettingsPage that additionally references a DialogueSubtitles component.
 */
using UnityEngine;

public class SubtitlePage : SettingsPage
{
	[Divider("SubtitlePage")]
	[Header("References")]
	[SerializeField]
	public DialogueSubtitles subtitles;
}
