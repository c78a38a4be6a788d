/*
 * Plays a flashback of comic panels with subtitles over a fade to black. PlayFlashback stores the
 * title and callbacks and starts the fade-in; Update then runs the fade, a short dramatic wait,
 * panel slide-ins and waiting for Select, in that order of priority. Script lines come from the
 * resource "<title>_script" and panels from "<title>_panels", loaded only after the fade-in covers
 * the screen. Each script line is either PANEL, which reveals the next child panel, or "Speaker:
 * speech" subtitles. Closing, either at the script's end or through the pause menu's cancel
 * interceptor, fades back out, destroys the panels and calls the done callback.
 */
using Rewired;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FlashbackPlayer : MonoBehaviour
{
	string[] flashbackScriptLines;
	GameObject flashbackPanelsGO;

	int scriptIndex;
	int panelIndex;
	Transform panelTransform;
	Vector3 panelGoal;
	Vector3 panelStart;

	Action storedFadeCompleteCallback;
	Action storedDoneCallback;


	/// <summary>
	/// Shared by fade-in and fade-out; arriving says which one is running.
	/// </summary>
	SimpleTweenPaused mainFadeTween = new SimpleTweenPaused(5f / 6f);
	SimpleTweenPaused dramaDelayTween = new SimpleTweenPaused(1f);

	SimpleTweenPaused panelTween = new SimpleTweenPaused(1f / 3f);

	public DialogueSubtitles flashbackSubtitles;

	public CanvasGroup[] pauseMenuFadeOuts;
	public SpriteRenderer blackBg;

	/// <summary>
	/// Stays false until the first line is shown, so Select presses during the fades and delay are
	/// ignored.
	/// </summary>
	bool readyToGo = false;

	/// <summary>
	/// True while fading in, false while fading out; both Update and getFrac's argument depend on
	/// it.
	/// </summary>
	bool arriving;

	public PausePanelCtrl pauseControl;

	string storedFilenameTitle;



	public void PlayFlashback(string filenameTitle, Action fadeCompleteCallback, Action doneCallback)
	{
		storedFilenameTitle = filenameTitle;
		storedFadeCompleteCallback = fadeCompleteCallback;
		storedDoneCallback = doneCallback;
		gameObject.SetActive(true);

		// Pressing cancel in the pause menu now closes the flashback instead of acting normally.
		pauseControl.CancelInterceptor = BeginClosing;
		mainFadeTween.startIn(0);
		arriving = true;
	}

	void ActuallyLoadFlashback()
	{
		var script = Resources.Load<TextAsset>(storedFilenameTitle + "_script");
		var panelsGroup = Resources.Load<GameObject>(storedFilenameTitle + "_panels");
		// Instantiated under this object, so it is removed with it and Destroy in BeginClosing
		// clears it.
		flashbackPanelsGO = Instantiate(panelsGroup, transform);

		Dratavex.Gobs.CrawlParentAndChildren(flashbackPanelsGO, curChild =>
		{
			curChild.layer = LayerMask.NameToLayer("Flashbacks");//ensures focus blur isn't applied
		});

		HideAllPanels();
		flashbackScriptLines = script.text.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);//allow mac or windows line endings
		// Skips leading blank lines so scriptIndex points at the first real line or equals Length.
		scriptIndex = 0;
		AdvanceUntilNotBlank();
		panelIndex = 0;
	}

	public void HideAllPanels()
    {
		for (int i = 0; i < flashbackPanelsGO.transform.childCount; i++)
			flashbackPanelsGO.transform.GetChild(i).gameObject.SetActive(false);
	}

	void AdvanceUntilNotBlank()
	{
		// Stops on the first non-empty line or at the end; whitespace-only lines count as
		// non-empty.
		while (scriptIndex != flashbackScriptLines.Length)
		{
			if (flashbackScriptLines[scriptIndex] != "")
				break;
			scriptIndex++;
		}
	}

	/// <summary>
	/// panelAutoAdvance is true only for the follow-up call after a PANEL, where a second PANEL or
	/// the end of the script waits for the player instead of acting.
	/// </summary>
	public void AdvanceScript(bool panelAutoAdvance)
	{
		if (scriptIndex < flashbackScriptLines.Length)
		{
			string text = flashbackScriptLines[scriptIndex];
			if (text == "PANEL")
			{
				if(panelAutoAdvance) return;
				AdvancePanels();
				flashbackSubtitles.ClearSubtitles(true);
				scriptIndex++;
				AdvanceUntilNotBlank();
				// The line after a panel is shown immediately, so one press both reveals a panel
				// and prints its first subtitle.
				AdvanceScript(true);
				return;
			}
			//regular subtitles printout:
			int colonIndex = text.IndexOf(':');
			// Text before the first colon is the speaker and the rest is speech, both trimmed; a
			// line with no colon gives IndexOf -1 and Substring throws.
			string speaker = text.Substring(0,colonIndex).Trim();
			string speech = text.Substring(colonIndex + 1).Trim();
			flashbackSubtitles.DisplaySubtitles(speaker,speech, false);
			scriptIndex++;
			AdvanceUntilNotBlank();
		}
		else if(!panelAutoAdvance)
			BeginClosing();
	}

	string lastPanelGroup = "";

	public void AdvancePanels()
	{
		//the name inside [] at the start is the panel group, and one group should not trample another
		var curPt = flashbackPanelsGO.transform.GetChild(panelIndex);
		// For a child named "[cafe]01", IndexOf(']') is 5 and Substring(1, 4) gives "cafe".
		var curGroupName = curPt.name.Substring(1, curPt.name.IndexOf(']') - 1);
		if(curGroupName != lastPanelGroup)
			HideAllPanels(); //panel group is changing

		lastPanelGroup = curGroupName;

		panelTransform = flashbackPanelsGO.transform.GetChild(panelIndex);
		
		panelTransform.gameObject.SetActive(true);
		// The panel slides up to its layout position from 1.2 units below it; a goal y of 0 starts
		// at -1.2.
		panelStart = panelGoal = panelTransform.localPosition;
		panelStart.y -= 1.2f;
		panelTransform.localPosition = panelStart;
		panelTween.startIn(0);
		panelIndex++;
	}

	void BeginClosing()
	{
		pauseControl.CancelInterceptor = null;// done worrying about external intercepts
		mainFadeTween.startIn(0);
		arriving = false;
		flashbackSubtitles.ClearSubtitles(true);
		readyToGo = false;
		// The panels are destroyed at the start of the fade-out.
		Destroy(flashbackPanelsGO);
	}

	void Update()
	{
		if (mainFadeTween.active)//fadein or fadeout
		{
			// blackBg alpha and the pause menu groups move in opposite directions, so one fades in
			// as the other fades out.
			var fadeFrac = mainFadeTween.getFrac(!arriving);
			blackBg.color = new Color(0, 0, 0, fadeFrac);
			foreach (var pmp in pauseMenuFadeOuts)
				pmp.alpha = 1f-fadeFrac;

			// Rechecked after getFrac in the same frame, so the completion work runs on the frame
			// the fade ends.
			if (!mainFadeTween.active)
			{
				if (arriving)
				{
					//save fadein time for the dramatic first line delay
					dramaDelayTween.startIn(0);
					// The fade-complete callback runs before the flashback is loaded.
					storedFadeCompleteCallback();

					ActuallyLoadFlashback();
				}
				else
				{
					//fadeout complete.
					gameObject.SetActive(false);
					// Deactivation comes before the done callback.
					storedDoneCallback();
				}
			}
		}
		else if (dramaDelayTween.active)
		{
			dramaDelayTween.getFrac(false);// open ended tween purely to wait...
			if (!dramaDelayTween.active)
            {
				//dramaticWaitFinished:
				AdvanceScript(false);
				readyToGo = true;
			}
		}
		else
		{
			//panel tween - motion event
			if (panelTween.active)
			{
				float panelFrac = panelTween.getFrac(false);
				// Eases the slide's fraction with the curve helper before interpolating position.
				panelFrac = Dratavex.Math.curve(panelFrac, 3, true);
				panelTransform.localPosition = Vector3.Lerp(panelStart, panelGoal, panelFrac);
			}
			
			// waiting on player
			else
			{
				if (readyToGo)
				{
					//player moving it manually
					if (Scr_InputMaster.Instance.Player.GetButtonDown("Select"))
					{
						AdvanceScript(false);
					}
				}
			}
		}
	}
}
