/*
 * Holds UI state behind a static instance: enable and disable callbacks, font size and scale
 * settings, a disable-reasons object and a visibility flag.
 */
using UnityEngine;

public class Mgr_UI : MonoBehaviour
{
	public static Mgr_UI instance;

	public UICallback inGameUiEnabled;

	public UICallback inGameUiDisabled;

	[Header("Settings")]
	public FloatSetting FontSizeMultiplier;

	public FloatSetting UIScale;

	public Reasonator inGameUiDisableReasons;

	public bool isVisible;

	public static Mgr_UI Instance
	{
		get
		{
			return instance;
		}
	}

	public bool IsVisible
	{
		get
		{
			return isVisible;
		}
	}

	public delegate void UICallback();
}
