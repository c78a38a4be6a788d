/*
 * Extends ConfirmationPrompt with countdown fields: timer text, a started flag, a countdown
 * length, a running timer and an option index.
 */
using TMPro;
using UnityEngine;

namespace ScheduleOne.UI.Menus;

public class TimerPrompt : ConfirmationPrompt
{
	[Divider("TimerPrompt")]
	[Header("References")]
	[SerializeField]
	public TextMeshProUGUI timerText;

	public bool timerStarted;

	public float countdownTime;

	public float timer;

	public int indexToPickAtEndOfTime;
}
