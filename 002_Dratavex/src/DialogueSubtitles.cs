/*
 * Shows a speaker name and a line of dialogue on backing slabs sized to the text, then slides both
 * groups up into place. DisplaySubtitles measures the text, computes start and goal heights, and
 * either starts an arrival tween after a short gap or jumps straight to the goal. Update feeds the
 * tween fraction through curveFunc into ProcessTweenEffect. ClearSubtitles either resets the
 * groups at once or starts a departure that slides them further up while fading out.
 */
using System;
using UnityEngine;
using TMPro;

[ExecuteInEditMode]
public class DialogueSubtitles : DialogueBase
{
	//Slab+speaker+dialogue subtitles

	const float dialogueDescenderHeight = 16; //Hacky adjustment to move the text up to match the "Gold" language's dialogue.
	const float dialogueAscenderHeight = 6; //Hacky adjustment to move the text up to match the "Gold" language's dialogue.

	const float nameDialogueGap = 64;

	const float dialoguePaddingX = 70;
	const float dialoguePaddingY = 45;

	const float startAnimBelowDist = 30;
	const float endAnimAboveDist = 100;

	const float betweenLineGapSecs = 1.0f/6.0f;

	float nameStartY, nameGoalY;
	float dialogueStartY, dialogueGoalY;

	RectTransform nameGroup;
	MarginImage nameSupport;
	TextMeshProUGUI nameText;

	RectTransform dialogueGroup;
	MarginImage dialogueSupport;

	TextMeshProUGUI dialogueFillText, dialogueStrokeText;

	CanvasGroup fadeComponent;

	bool isDisplaying = false;
	bool inited;

	public bool pausemode;

	/// <summary>
	/// This stays Unknown until the first line is shown, which keeps OnEnable from re-translating
	/// before anything has been displayed.
	/// </summary>
	LocalisationManager.Language lastLanguageDisplayed = LocalisationManager.Language.Unknown;

	SimpleTweenSwitchable arrivalTween, departureTween;

	Func<float, float> curveFunc;

	public Dratavex.Notify onSubtitlesUpdated;

	void Start()
	{
		InitIfNot();
	}

	void InitIfNot()
	{
		//Cache Components
		if(inited)
		{
			//Already initialized.
			return;
		}

		Transform nameGroupTransform = transform.Find("name group");
		nameGroup = nameGroupTransform.GetComponent<RectTransform>();
		nameSupport = nameGroupTransform.Find("name support").GetComponent<MarginImage>();
		nameText = nameGroupTransform.Find("name text").GetComponent<TMPro.TextMeshProUGUI>();

		Transform dialogueGroupTransform = transform.Find("dialogue group");
		dialogueGroup = dialogueGroupTransform.GetComponent<RectTransform>();
		dialogueSupport = dialogueGroupTransform.Find("dialogue support").GetComponent<MarginImage>();
		dialogueFillText = dialogueGroupTransform.Find("dialogue text fill").GetComponent<TMPro.TextMeshProUGUI>();
		dialogueStrokeText = dialogueGroupTransform.Find("dialogue text stroke").GetComponent<TMPro.TextMeshProUGUI>();

		fadeComponent = GetComponent<CanvasGroup>();


		// pausemode is read only here, so changing it after initialization does not affect these
		// tweens.
		arrivalTween = new SimpleTweenSwitchable(2.0f/3.0f, pausemode);
		departureTween = new SimpleTweenSwitchable(departureSecs, pausemode);

		HideImmediately(true);

		inited = true;
	}

	/// <summary>
	/// Subscribes only in play mode when a localisation manager exists. It also catches up on a
	/// language switch made while this component was disabled.
	/// </summary>
	void OnEnable()
	{
		if(Application.isPlaying && LocalisationManager.Instance != null)
		{    				
			LocalisationManager.Instance.LanguageChanged += OnLanguageChanged;
		}

		if(lastLanguageDisplayed != Mgr_Settings.Language && lastLanguageDisplayed != LocalisationManager.Language.Unknown &&
			Application.isPlaying)
		{
			OnLanguageChanged();
		}
	}

	void OnDisable()
	{
		if(Application.isPlaying && LocalisationManager.Instance != null)
		{
			LocalisationManager.Instance.LanguageChanged -= OnLanguageChanged;
		}
	}

	
	/// <summary>
	/// When both tweens are active, the departure fraction overrides the arrival one. A fraction of
	/// 0 is skipped, so the groups stay where HideImmediately left them until the arrival tween
	/// begins moving.
	/// </summary>
	void Update()
	{
		bool isTweening = false;
		float tweenFrac = 0;

		if(arrivalTween.active)
		{
			isTweening = true;
			tweenFrac = arrivalTween.getFrac();
		}

		if(departureTween.active)
		{
			isTweening = true;
			tweenFrac = departureTween.getFrac();
			fadeComponent.alpha = 1.0f - tweenFrac;

			if(tweenFrac >= 1.0f)
			{
				isDisplaying = false;
			}
		}
		

		if(isTweening)
		{
			if(tweenFrac > 0)
			{
				ProcessTweenEffect(tweenFrac);
			}
		}
	}

	void ProcessTweenEffect(float tweenFrac)
	{
		float positionProgress = curveFunc.Invoke(tweenFrac);
		nameGroup.anchoredPosition = new Vector2(0, Mathf.Lerp(nameStartY, nameGoalY, positionProgress));
		dialogueGroup.anchoredPosition = new Vector2(0, Mathf.Lerp(dialogueStartY, dialogueGoalY, positionProgress));
	}

	void HideImmediately(bool nameAlso)
	{
		dialogueGroup.anchoredPosition = new Vector2(0, -200);

		if(nameAlso)
		{
			nameGroup.anchoredPosition = new Vector2(0, -200);
		}
	}

	/// <summary>
	/// Re-translates the current clip tag, with the "MG" context during a minigame, and redisplays
	/// it instantly under the same speaker name, so the name is not slid again.
	/// </summary>
	void OnLanguageChanged()
	{
		string newLineTranslated = LocalisationManager.TranslateDialogue( InkMaster.ActiveInstance.ClipList.CurrentTag,
			Mgr_PlayState.Instance.GameState == Mgr_PlayState.GameStates.InMinigame ? "MG" : null);

		DisplaySubtitles(ongoingSpeakerName, newLineTranslated, true);
	}

	public override void DisplaySubtitles(string speakerName, string dialogue, bool instant = false)
	{
		lastLanguageDisplayed = Mgr_Settings.Language;

		InitIfNot();
		
		isDisplaying = true;

		bool switchingSpeaker = speakerName != ongoingSpeakerName;

		ongoingSpeakerName = speakerName;

		if(dialogueFillText.font != LocalisationManager.currentFont)
		{
			nameText.font = LocalisationManager.currentFont;
			dialogueFillText.font = LocalisationManager.Instance.GetCurrentDialogueFont();
			dialogueStrokeText.font = LocalisationManager.Instance.GetDialogueStroke();
		}

		nameText.text = speakerName;
		dialogueFillText.text = dialogueStrokeText.text = dialogue;

		if(onSubtitlesUpdated != null)
		{
			onSubtitlesUpdated();
		}

		Vector2 useSpSize = new Vector2( (GetTextfieldSize(nameText).x + 160), 150 );
		nameSupport.CanvasVisibleDimensions = useSpSize;

		Vector2 useSpSizeDialogue = GetTextfieldSize(dialogueFillText);
		
		dialogueSupport.CanvasVisibleDimensions = useSpSizeDialogue + new Vector2(140, 90);

		dialogueSupport.Position = new Vector2(0, dialoguePaddingY);

		// Heights come from the measured text. With a text height of 100, the dialogue goal is 230
		// + 100 - 16 = 314 and the name goal is 378. The dialogue starts at 284, while the name
		// starts at 348 on a speaker change and otherwise stays at 378.
		dialogueGoalY = 230 + useSpSizeDialogue.y - dialogueDescenderHeight;

		nameGoalY = dialogueGoalY + nameDialogueGap;

		dialogueStartY = dialogueGoalY - startAnimBelowDist;
		nameStartY = nameGoalY;
		if(switchingSpeaker)
		{
			nameStartY -= startAnimBelowDist;
		}

		// Ease-out quartic: x = 0.5 gives 1 - 0.5^4 = 0.9375, so most of the movement happens
		// early.
		curveFunc = x => 1 - Mathf.Pow(1-x, 4);

		fadeComponent.alpha = 1;
		// Only a new speaker's name drops back to -200 together with the dialogue.
		HideImmediately(switchingSpeaker);

		departureTween.active = false;

		if(instant)
		{
			ProcessTweenEffect( 1 );
		}
		else
		{
			arrivalTween.startIn(betweenLineGapSecs);
		}

		//If this is supposed to be interrupted immediately, press forward through it
		if( Mgr_PlayState.IsLookingForNextChoice() )
		{
			InkMaster.ActiveInstance.Continue(false);
		}
	}

	/// <summary>
	/// The name is cleared even when nothing is showing, so the next non-empty speaker counts as a
	/// switch. The animated path slides both groups 100 above their goals on an ease-in square
	/// curve while Update fades them out.
	/// </summary>
	public void ClearSubtitles(bool playHideAnim)
	{
		ongoingSpeakerName = "";

		if(!isDisplaying) { return; }

		if(playHideAnim)
		{
			nameStartY = nameGoalY;
			nameGoalY += endAnimAboveDist;

			dialogueStartY = dialogueGoalY;
			dialogueGoalY += endAnimAboveDist;

			arrivalTween.active = false;
			departureTween.startIn(0);

			curveFunc = x => Mathf.Pow(x, 2);
		}
		else
		{
			arrivalTween.active = false;
			departureTween.active = false;

			HideImmediately(true);

			isDisplaying = false;
		}
	}
}
