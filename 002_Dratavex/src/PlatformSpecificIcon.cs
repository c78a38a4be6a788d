/*
 * On Start, picks a sprite for the current runtime platform from a per-platform sprite asset and
 * puts it on an Image, using this GameObject's Image when none is assigned. Within a platform
 * family the shared entry wins over the specific one; on PS5, for example, playStationAll is used
 * if set and playStation5 otherwise. Platforms other than macOS, Windows, PS4 and PS5 get no
 * sprite. A warning is logged whenever no sprite was applied.
 */
using UnityEngine;
using UnityEngine.UI;

public class PlatformSpecificIcon : MonoBehaviour
{
	[SerializeField] private SO_PerPlatformSprite perPlatformSprites;
	[Tooltip("Leave null to use an Image on the current GameObject")]
	[SerializeField] private Image image;

	private void Start()
	{
		if (image == null)
		{
			image = GetComponent<Image>();

			if (image == null)
			{
				Debug.LogWarning("Platform-specific icon present on '" + name + ",' which has no Image component to alter!");
			}
		}

		bool spriteFound = false;

		// A local helper, so each branch both assigns the sprite and marks it as found for the
		// warning check below.
		void SetSprite(Sprite s)
		{
			image.sprite = s;
			spriteFound = true;
		}
		
		switch (Application.platform)
		{
			case RuntimePlatform.OSXEditor:
			case RuntimePlatform.OSXPlayer:
				if (perPlatformSprites.standaloneAll != null) SetSprite(perPlatformSprites.standaloneAll);
				else if (perPlatformSprites.standaloneMac != null) SetSprite(perPlatformSprites.standaloneMac);
				break;
			case RuntimePlatform.WindowsPlayer:
			case RuntimePlatform.WindowsEditor:
				if (perPlatformSprites.standaloneAll != null) SetSprite(perPlatformSprites.standaloneAll);
				else if (perPlatformSprites.standaloneWin != null) SetSprite(perPlatformSprites.standaloneWin);
				break;
			case RuntimePlatform.PS4:
				if (perPlatformSprites.playStationAll != null) SetSprite(perPlatformSprites.playStationAll);
				else if (perPlatformSprites.playStation4 != null) SetSprite(perPlatformSprites.playStation4);
				break;
			case RuntimePlatform.PS5:
				if (perPlatformSprites.playStationAll != null) SetSprite(perPlatformSprites.playStationAll);
				else if (perPlatformSprites.playStation5 != null) SetSprite(perPlatformSprites.playStation5);
				break;
		}

		if (!spriteFound)
		{
			Debug.LogWarning($"Sprite package {perPlatformSprites.name} has no image for platform '{Application.platform}.'");
		}
	}
}
