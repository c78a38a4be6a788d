/*
 * Drives a two-slot character dialogue display. Each line sets the name and text, finds which slot
 * holds the speaker, and starts tweens that Update advances every frame to fade in the backing,
 * slide characters, draw lines, raise the name and light or dim each character. ReplaceCharacter
 * swaps a slot's prefab and moves the old instance into a matching leaving slot, so the two
 * cross-fade. AssignReferencesIfNecessary builds the references and tweens once, and the static
 * blur and offset values are rewritten for shaders to read.
 */
using Dratavex;
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections.Generic;

[ExecuteInEditMode]
public class DialogueLL : DialogueBase
{


	//Properties that are animated and passed to custom shaders when they're used
	public static float bgBlurAmt, bgOffset;

	//The rest - tweenable parameters for subtitle elements
	const float darkVal = 0.4f;

	CanvasGroup everythingFader;
	
	RectTransform nameGroup;
	CanvasGroup nameFader;
	MarginImage nameSupport;
	TextMeshProUGUI nameText;
	/// <summary>
	/// This is +1 when the speaker is in slot 0, -1 for slot 1, and 0 after an animated hide. The
	/// background eases toward 50 times this value, and the name label sits on the side opposite
	/// its sign.
	/// </summary>
	float speakerScrollSideGoal;

	MarginImage dialogueSupport;
	Image dialogueImage;
	TextMeshProUGUI dialogueText;

	LineDrawGroup linesAnimator;

	public Transform charactersGroupTransform;
	public Camera charactersCustomCamera;

	/// <summary>
	/// Index 0 is the left slot and 1 the right. leavingCharacters holds what a slot just gave up,
	/// so it can fade out while its replacement fades in.
	/// </summary>
	CharacterSlotInfo[] currentCharacters, leavingCharacters;
	LLCharacterBehaviour.LLCharacterNames?[] characterNames;

	//structures representing what currently is, and what is becoming, active in the two character slots

	class CharacterSlotInfo
	{
		/// <summary>
		/// The constructor and setNewCharacter read these, so they must be assigned before any slot
		/// is built.
		/// </summary>
		public static Transform charactersGroupTransform;
		public static Camera charactersCustomCamera;

		public Transform slotTransform;

		public GameObject prefabRef, curInstance;
		public LayerEffectSettings instanceSettings;
		/// <summary>
		/// wasLit is the tint a character settled at, so the name tween shades only slots whose lit
		/// state changes. newArrival marks an entry slide that has not finished.
		/// </summary>
		public bool wasLit, newArrival;

		/// <summary>
		/// Destroys whatever the named slot already holds. It walks from the last child so that
		/// removals do not shift the indices still to be visited.
		/// </summary>
		public CharacterSlotInfo(string slotName)
		{
			slotTransform = charactersGroupTransform.Find(slotName);

			for(int i = slotTransform.childCount-1; i>=0; i--)
			{
				Gobs.EditorSafeDestroy(slotTransform.GetChild(i).gameObject);
			}

			prefabRef = null;
		}

		/// <summary>
		/// With passOldTo, its old contents are destroyed and this slot's instance, prefab and
		/// settings move into it. Without it, the current instance is destroyed. A handed-off
		/// arrival starts dark at 0.4, and an in-place one starts fully lit. The prefab must carry
		/// a LayerEffectSettings component, because its result is used without a check.
		/// </summary>
		public void setNewCharacter(GameObject newPrefab, CharacterSlotInfo passOldTo)
		{
			if(passOldTo != null)
			{
				Gobs.EditorSafeDestroy(passOldTo.curInstance);

				if(curInstance)
				{
					curInstance.transform.SetParent(passOldTo.slotTransform, false);
				}

				passOldTo.prefabRef = prefabRef;
				passOldTo.curInstance = curInstance;
				passOldTo.instanceSettings = instanceSettings;
			}
			else
			{
				Gobs.EditorSafeDestroy(curInstance);
			}

			prefabRef = newPrefab;

			if(prefabRef)
			{
				curInstance = Instantiate<GameObject>(prefabRef, slotTransform, false);
				instanceSettings = curInstance.GetComponent<LayerEffectSettings>();
				instanceSettings.customCamera = charactersCustomCamera;

				wasLit = passOldTo == null;
				float g = wasLit ? 1.0f : darkVal;
				instanceSettings.tintColor = new Color(g,g,g,1.0f);
			}
			else
			{
				curInstance = null;
				instanceSettings = null;
			}
		}

		public void setOpacity(float o)
		{
			if(instanceSettings)
			{
				instanceSettings.opacity = o;
			}
		}
	}

	//Tweens!
	SimpleTween supportTween;

	SimpleTween characterEntryTween;

	SimpleTween linesTween;
	SimpleTween nameTween;
	SimpleTween characterDownTween;
	SimpleTween dialogueTween;

	SimpleTween fadeoutTween;

	bool isDisplaying, justStartedDisplaying;

	//Index of which slot (0 or 1) the active speaker is in
	int speakerIndex;

	const float characterOffscreenMargin = 40;

	const float dialogueW = 2800;

	void SetOnlyX(RectTransform rect, float x)
	{
		Vector2 pos = rect.anchoredPosition;
		rect.anchoredPosition = new Vector2(x, pos.y);
	}

	void SetOnlyY(RectTransform rect, float y)
	{
		Vector2 pos = rect.anchoredPosition;
		rect.anchoredPosition = new Vector2(pos.x, y);
	}

	void SetOnlyX(Transform trans, float x)
	{
		Vector3 dir = trans.localPosition;
		trans.localPosition = new Vector3(x, dir.y, dir.z);
	}

	void SetOnlyY(Transform trans, float y)
	{
		Vector3 dir = trans.localPosition;
		trans.localPosition = new Vector3(dir.x, y, dir.z);
	}

	public static DialogueLL Instance;

	//List of sprites that've been defined
	[Serializable]
	public struct PreviewSpriteForName
	{
		public string name;
		public GameObject graphic;
	}

	public PreviewSpriteForName[] PreviewSprites;
	public GameObject defaultPreviewSprite;

	/// <summary>
	/// 'Scene' empties the slot. Otherwise the first exact name match wins, and names with no match
	/// fall back to the default graphic.
	/// </summary>
	private GameObject GetPreviewSpriteForName(string name)
	{
		if(name == "Scene")
		{
			return null;
		}
		else
		{
			foreach(PreviewSpriteForName psfn in PreviewSprites)
			{
				if(psfn.name == name)
				{
					return psfn.graphic;
				}
			}

			return defaultPreviewSprite;
		}
	}

	bool initialized = false;
	/// <summary>
	/// Keyed by a character name's integer value. Any listed string matches that character,
	/// compared case-insensitively.
	/// </summary>
	Dictionary<int, string[]> TranslatedLLNames;

	float curNameW;


	/// <summary>
	/// The body runs only once, however many callers reach it. Children are found by their exact
	/// hierarchy names.
	/// </summary>
	private void AssignReferencesIfNecessary()
	{
		if(initialized)
		{ return; }

		TranslatedLLNames = new Dictionary<int, string[]>() {
			{ 10,  new string[] {"Fey", "French Fey"} },
			{ 20,  new string[] {"Olly", "French Olly"} },
			{ 30,  new string[] {"Chef Jeff", "French Chef Jeff"} },
			{ 40,  new string[] {"Linnea", "French Linnea"} },
			{ 50,  new string[] {"Maia", "French Maia"} },
			{ 60,  new string[] {"Keph", "French Keph"} },
			{ 70,  new string[] {"Sydd", "French Sydd"} },
			{ 80,  new string[] {"Deci", "French Deci"} },
			{ 90,  new string[] {"Celeste", "French Celeste"} },
		};

		everythingFader = GetComponent<CanvasGroup>();

		Transform nameGroupTransform = transform.Find("name group");
		nameGroup = nameGroupTransform.GetComponent<RectTransform>();
		nameFader = nameGroupTransform.GetComponent<CanvasGroup>();
		nameSupport = nameGroupTransform.Find("name support").GetComponent<MarginImage>();
		nameText = nameGroupTransform.Find("name text").GetComponent<TMPro.TextMeshProUGUI>();

		Transform dialogueGroup = transform.Find("dialogue group");

		Transform dialogueSupportTransform = dialogueGroup.Find("dialogue support");
		dialogueSupport = dialogueSupportTransform.GetComponent<MarginImage>();
		dialogueImage = dialogueSupportTransform.GetComponent<Image>();
		dialogueText = dialogueGroup.Find("dialogue text").GetComponent<TMPro.TextMeshProUGUI>();

		Transform linesGroup = dialogueGroup.Find("whitelines");
		linesAnimator = linesGroup.GetComponent<LineDrawGroup>();

		CharacterSlotInfo.charactersCustomCamera = charactersCustomCamera;
		CharacterSlotInfo.charactersGroupTransform = charactersGroupTransform;

		currentCharacters = new CharacterSlotInfo[] { new CharacterSlotInfo("charLeft"), new CharacterSlotInfo("charRight") };
		leavingCharacters = new CharacterSlotInfo[] { new CharacterSlotInfo("charOldLeft"), new CharacterSlotInfo("charOldRight") };

		characterNames = new LLCharacterBehaviour.LLCharacterNames?[2];

		//Move everything far off-screen to start with
		Vector3 farOffPos = new Vector3(3840, -1120, 0);

		for(int i=0; i<leavingCharacters.Length; i++)
		{
			currentCharacters[i].slotTransform.localPosition = farOffPos;
			leavingCharacters[i].slotTransform.localPosition = farOffPos;
		}

		// Durations are in seconds. The down and dialogue tweens are chained after the name
		// tween's 1/12 s.
		supportTween = new SimpleTween(departureSecs);
		characterEntryTween = new SimpleTween(0.5f);
		linesTween = new SimpleTween(4.0f/3.0f);
		nameTween = new SimpleTween(1.0f/12.0f);
		characterDownTween = new SimpleTween(1.0f/6.0f);
		dialogueTween = new SimpleTween(1.0f/6.0f);
		fadeoutTween = new SimpleTween(1.0f/6.0f);

		dialogueSupport.CanvasVisibleDimensions = new Vector2(dialogueW, 530);

		initialized = true;
	}

	/// <summary>
	/// isDisplaying is forced true because ClearSubtitles returns early otherwise. This way the
	/// immediate hide runs and leaves everything at zero alpha.
	/// </summary>
	void Start()
	{
		Instance = this;

		AssignReferencesIfNecessary();

		isDisplaying = true;
		ClearSubtitles(false, false);
	}

	const float interSwitchSecs = 11.0f/12.0f;

	/// <summary>
	/// The break leaves only the inner loop, so if both slots match, slot 1 wins, and with no match
	/// speakerIndex is kept. The label sits opposite the speaker: with curNameW 400, slot 0 gives x
	/// = (1400 - 200) * 1 * -1 = -1200, and slot 1 gives +1200.
	/// </summary>
	private void RefreshPossibleSpeakers()
	{
		AssignReferencesIfNecessary();

		for(int s=0; s<characterNames.Length; s++)
		{
			LLCharacterBehaviour.LLCharacterNames? checkingName = characterNames[s];
			if(checkingName != null)
			{
				foreach(string nameStr in TranslatedLLNames[ (int)checkingName.Value ] )
				{
					if(nameStr.ToLower() == ongoingSpeakerName.ToLower() )
					{
						speakerIndex = s;
						break;
					}
				}
			}
		}

		speakerScrollSideGoal = (speakerIndex == 0) ? 1 : -1;

		SetOnlyX(nameGroup, (1400 - curNameW/2.0f) * speakerScrollSideGoal * -1);
	}

	/// <summary>
	/// In preview mode a new speaker flips to the other slot and gets a preview graphic. From
	/// hidden, the backing, entry and lines tweens start at once, the name starts at 11/12 s, and
	/// down and dialogue start as the name ends at 1 s. A speaker change while showing runs name,
	/// down and dialogue, and the same speaker only refreshes the text. Update is called so each
	/// tween's first frame applies before the method returns.
	/// </summary>
	public override void DisplaySubtitles(string speakerName, string dialogue, bool instant = false)
	{
		bool changingSpeaker = speakerName != ongoingSpeakerName;
		ongoingSpeakerName = speakerName;

		if(changingSpeaker && InkMaster.ActiveInstance.AlsaVanPreviewMode)
		{
			speakerIndex = (speakerIndex == 1) ? 0 : 1;

			ReplaceCharacter(speakerIndex, null, GetPreviewSpriteForName(speakerName));
		}

		nameText.text = speakerName;
		dialogueText.text = dialogue;

		// The width is stored before RefreshPossibleSpeakers runs, because that method places the
		// label using it.
		Vector2 useSpSize = new Vector2( (GetTextfieldSize(nameText).x + 160), 160 );
		nameSupport.CanvasVisibleDimensions = useSpSize;
		curNameW = useSpSize.x;

		RefreshPossibleSpeakers();

		if(instant)
		{
			MakeSubtitlesInstantlyVisible();
		}
		else if(!isDisplaying)
		{
			//This is the same situation as a speaker change, but we'll all prepare as if the art was already on-screen, and then play the slide-in

			supportTween.startIn(0.0f);
			characterEntryTween.startIn(0.0f);
			linesTween.startIn(0.0f);

			nameTween.startIn(interSwitchSecs);
			characterDownTween.startIn(interSwitchSecs + nameTween.duration);
			dialogueTween.startIn(interSwitchSecs + nameTween.duration);

			isDisplaying = true;
			justStartedDisplaying = true;
		}
		else if(changingSpeaker)
		{
			//reveal speaker label - stay on dialogue

			nameTween.startIn(0.0f);
			characterDownTween.startIn(nameTween.duration);
			dialogueTween.startIn(nameTween.duration);
		}
		else
		{
			//don't reveal - just show dialogue
			dialogueTween.startIn(0.0f);
		}

		// Cancels any hide in progress so it cannot undo the fade below.
		fadeoutTween.active = false;

		SetEverythingFade(1.0f);

		Update();

		//If this is supposed to be interrupted immediately, press forward through it
		if( Mgr_PlayState.IsLookingForNextChoice() )
		{
			InkMaster.ActiveInstance.Continue(false);
		}
	}


	/// <summary>
	/// Passing stillActive as false also clears newArrival and commits wasLit, as a finished tween
	/// would.
	/// </summary>
	private void MakeSubtitlesInstantlyVisible()
	{
		setSupportTweenFrac(1.0f);
		
		setCharacterEntryTweenFrac(1.0f, false);

		setLinesTweenFrac(1.0f);

		setNameTweenFrac(1.0f, false);

		setCharacterDownTweenFrac(1.0f);
		setDialogueTweenFrac(1.0f);
	}

	private void setSupportTweenFrac(float supportFrac)
	{
		dialogueImage.color = new Color(0, 0, 0, supportFrac * 0.9f);
		dialogueSupport.Position = new Vector2(0, Mathf.Lerp(-100, 0, Dratavex.Math.curve(supportFrac, 2, true)));

		bgBlurAmt = (stayBlurred ? 1.0f : supportFrac);
	}

	/// <summary>
	/// Only newArrival slots move. In slot 1 the arrival slides from x 1005 to 920 (1920 - 73 -
	/// 927), while the leaving character slides back out on the opposite curve. Slot 0 negates both
	/// positions. The two opacities cross-fade.
	/// </summary>
	private void setCharacterEntryTweenFrac(float entryFrac, bool stillActive)
	{
		for(int slotIndex=0; slotIndex<currentCharacters.Length; slotIndex++)
		{
			if(currentCharacters[slotIndex].newArrival)
			{
				//Position off-screen
				float horizontalEndPos = (1920.0f - 73.0f - 927.0f);
				float horizontalStartPos = horizontalEndPos + 85.0f;

				if(slotIndex == 0)
				{
					horizontalStartPos *= -1;
					horizontalEndPos *= -1;
				}

				SetOnlyX(currentCharacters[slotIndex].slotTransform, Mathf.Lerp(horizontalStartPos, horizontalEndPos, Dratavex.Math.curve(entryFrac, 2, true)));
				SetOnlyX(leavingCharacters[slotIndex].slotTransform, Mathf.Lerp(horizontalEndPos, horizontalStartPos, Dratavex.Math.curve(entryFrac, 2, false)));

				currentCharacters[slotIndex].setOpacity(entryFrac);
				leavingCharacters[slotIndex].setOpacity(1.0f - entryFrac);

				if(!stillActive)
				{
					currentCharacters[slotIndex].newArrival = false;
				}
			}
		}
	}

	private void setLinesTweenFrac(float linesFrac)
	{
		linesAnimator.setTimeVal(linesFrac * 1.5f);
	}

	/// <summary>
	/// Raises the name group from y -245 to -195 as it fades in, and lifts a settled speaker from
	/// -1120 to -1080. Only slots whose lit state changes are re-tinted, so at nameFrac 0.5 both
	/// changing slots sit at 0.7. wasLit is committed only once the tween ends.
	/// </summary>
	private void setNameTweenFrac(float nameFrac, bool stillActive)
	{
		//name support - slide down to behind the bottom of the screen and 100% opaque start, return to 0% opaque
		//name text - "stitch" slide from the side
		nameFader.alpha = nameFrac;
		SetOnlyY(nameGroup, -195 - Mathf.Lerp(50, 0, nameFrac));

		//Current character - descend from on-screen
		CharacterSlotInfo curTargetChar = currentCharacters[speakerIndex];
		if(!curTargetChar.newArrival) //don't animate a character being there til it arrives
		{
			SetOnlyY(curTargetChar.slotTransform, -1080 - Mathf.Lerp(characterOffscreenMargin, 0, nameFrac));
		}

		//Icon colours - update so the one facing the speaker is going from dark to bright 
		// and the other from bright to dark
		for(int slotIndex=0; slotIndex<2; slotIndex++)
		{
			CharacterSlotInfo curChar = currentCharacters[slotIndex];
			LayerEffectSettings settings = curChar.instanceSettings;
			if(settings)
			{
				bool shouldBeLit = speakerIndex == slotIndex;

				if(shouldBeLit != curChar.wasLit)
				{
					float shadeLerpVal = Mathf.Lerp(darkVal, 1.0f, shouldBeLit ? nameFrac : 1.0f - nameFrac);
					settings.tintColor = new Color(shadeLerpVal, shadeLerpVal, shadeLerpVal, 1);
				}
			}
		}

		if(!stillActive)
		{
			for(int s=0; s<2; s++)
			{
				currentCharacters[s].wasLit = speakerIndex == s;
			}
		}
	}

	/// <summary>
	/// Lowers the speaker from -1080 back to -1120, the height the name tween raised it from.
	/// </summary>
	private void setCharacterDownTweenFrac(float downFrac)
	{
		//Current character - descend from on-screen
		CharacterSlotInfo curTargetChar = currentCharacters[speakerIndex];
		if(!curTargetChar.newArrival) //don't animate a character being there til it arrives
		{
			SetOnlyY(curTargetChar.slotTransform, -1080 - Mathf.Lerp(0, characterOffscreenMargin, Dratavex.Math.curve(downFrac, 2, true)));
		}
	}

	private void setDialogueTweenFrac(float dialogueFrac)
	{
		//dialogue text - 100% opaque
		dialogueText.alpha = dialogueFrac;
	}

	/// <summary>
	/// stillActive is read after getFrac, so it reflects this frame's state. The down tween runs
	/// only while the name tween is idle, because both write the speaker's y. bgOffset moves at 250
	/// units per second and snaps to its target once a step crosses it, so 0 to 50 takes about 0.2
	/// s.
	/// </summary>
	void Update()
	{
		if(supportTween.active)setSupportTweenFrac(supportTween.getFrac());

		if(characterEntryTween.active)
		{
			float entryFrac = characterEntryTween.getFrac();
			bool stillActive = characterEntryTween.active;
			setCharacterEntryTweenFrac(entryFrac, stillActive);
		}

		if(linesTween.active) setLinesTweenFrac(linesTween.getFrac());

		if(nameTween.active)
		{
			float nameFrac = nameTween.getFrac();
			bool stillActive = nameTween.active;
			setNameTweenFrac(nameFrac, stillActive);
		}
		else if(characterDownTween.active)
		{
			float downFrac = characterDownTween.getFrac();
			setCharacterDownTweenFrac(downFrac);
		}

		if(dialogueTween.active)setDialogueTweenFrac(dialogueTween.getFrac());

		// Alpha and, unless stayBlurred is set, blur fall together. The display counts as hidden
		// once the fraction reaches 1.
		if(fadeoutTween.active)
		{
			float fadeOutFrac = fadeoutTween.getFrac();
			SetEverythingFade(1.0f-fadeOutFrac);

			bgBlurAmt = stayBlurred ? 1.0f : (1.0f - fadeOutFrac);

			if(fadeOutFrac >= 1.0f)
			{
				isDisplaying = false;
			}
		}

		//slightly move the background to match
		float bgTargetOffset = speakerScrollSideGoal * 50;
		float bgScrollOffsetDif = bgTargetOffset - bgOffset;

		if(System.Math.Abs(bgScrollOffsetDif) > 1)
		{
			float bgSpScrollSide = bgScrollOffsetDif > 1 ? 1 : -1;
			bgOffset += Time.deltaTime * bgSpScrollSide * 50 * 5;

			float checkNewBgOffsetDif = bgTargetOffset - bgOffset;

			if((bgScrollOffsetDif > 0) != (checkNewBgOffsetDif > 0))
			{
				bgOffset = bgTargetOffset;
			}
		}

		if(isDisplaying)
		{
			justStartedDisplaying = false;
		}
	}

	void SetEverythingFade(float a)
	{
		everythingFader.alpha = a;
		linesAnimator.setOpacityVal(a);
	}


	bool stayBlurred = false;

	/// <summary>
	/// leaveBlurUp holds bgBlurAmt at 1 through the fade. The animated path also recentres the
	/// background.
	/// </summary>
	public void ClearSubtitles(bool playHideAnim, bool leaveBlurUp = false)
	{
		if(!isDisplaying) { return; }

		stayBlurred = leaveBlurUp;

		if(playHideAnim)
		{
			fadeoutTween.startIn(0.0f);
			speakerScrollSideGoal = 0.0f;
		}
		else
		{
			SetEverythingFade(0);
			isDisplaying = false;
		}
	}

	/// <summary>
	/// Returns before initialization or when the prefab is unchanged. The same named character
	/// outside preview mode is swapped in place without animation. Otherwise the old instance moves
	/// to the leaving slot, the new one arrives dark, the speaker slot is rechecked and the entry
	/// tween starts. Outside play mode every tween snaps to its end.
	/// </summary>
	public void ReplaceCharacter(int index, LLCharacterBehaviour.LLCharacterNames? speakingCharacterName, GameObject newCharacter)
	{
		if(currentCharacters == null)
		{
			return;
		}

		if(newCharacter == currentCharacters[index].prefabRef)
		{ return; }

		if((speakingCharacterName == characterNames[index]) && (!InkMaster.ActiveInstance.AlsaVanPreviewMode))
		{
			//Just adjust character externals

			currentCharacters[index].setNewCharacter(newCharacter, null);
		}
		else
		{
			//Switch out the personnel
			currentCharacters[index].setNewCharacter(newCharacter, leavingCharacters[index]);
			currentCharacters[index].newArrival = true;

			characterNames[index] = speakingCharacterName;

			RefreshPossibleSpeakers();

			//Make the swap animation
			characterEntryTween.startIn(0.0f);
		}

		Update();

		if(!Application.isPlaying)
		{
			MakeSubtitlesInstantlyVisible();
		}

		//Show the new characters immediately to make debugging a bit easier.
		LayerEffectRenderer.refreshActiveShots();
	}
}
