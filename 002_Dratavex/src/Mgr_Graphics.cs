/*
 * Exposes a static instance holding serialized graphics settings: resolution, fullscreen as an
 * integer setting, vsync and a 4K-texture toggle, plus a divider character.
 */
using UnityEngine;

public class Mgr_Graphics : MonoBehaviour
{
	public const char resolutionDivider = 'x';

	public static Mgr_Graphics instance;

	[Header("Settings")]
	[SerializeField]
	public ResolutionSetting resolutionSetting;

	[SerializeField]
	public IntSetting fullscreenSetting;

	[SerializeField]
	public BoolSetting vsyncSetting;

	[SerializeField]
	public BoolSetting use4KTextures;

	public static Mgr_Graphics Instance
	{
		get
		{
			return instance;
		}
	}
}
