/*
 * Builds and runs the on-screen choice wheel for choices that come from the Ink story. A choice
 * list enters through GenerateChoicesSimple, GenerateChoicesScrub or GenerateInteraction.
 * SetUpChoices groups the lines into stacks and either lays bubbles out on a circle or fills the
 * three fixed tarot boxes; then a coroutine, or the immediate path, slides the panel in and
 * reveals them. PassChoice records the pick, HideAllChoices plays the hide, and FinishChoices
 * waits according to the mode before handing an index back to InkMaster. Update and FixedUpdate
 * share the latched vignette and zoom amounts that drive the resistant-choice effects while a
 * bubble is hovered.
 */
using Rewired;
using Spine.Unity;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using Dratavex;

[ExecuteInEditMode]
public class ChoicesMaster : MonoBehaviour
{
	public GameObject choicePrefab;
	public GameObject choicePrefabLL;
	public GameObject choiceBranchIcon;

	public GameObject tarotGroup;
	public WholeShotBlurAndDarkenPseudograb tarotFader;
	public Scr_ChoiceBox[] tarotChoices;

	/// <summary>
	/// Index into stacksByOrder drawn at random in tarot mode; all three cards show this one stack,
	/// and it is the index FinishChoices sends to Ink.
	/// </summary>
	public int randomTarotChoice;
	/// <summary>
	/// Bubbles of the current wheel, in the order they took stacks; in tarot mode these are the
	/// reused scene boxes rather than spawned copies.
	/// </summary>
	public GameObject[] choices;
	/// <summary>
	/// When true, the entries in choices are scene tarot boxes, which the next setup or scrub hide
	/// must not destroy.
	/// </summary>
	bool lastChoicesWereTarot;
	public float fillPercent;
	public Scr_Wheel wheel;
	public CircleMeter wheelBoiler;
	public Scr_ChoiceBox LastHover;
	public Image resistantVignette;
	/// <summary>
	/// Latched from the last resistant hover in Update, and decayed in FixedUpdate once no
	/// resistant bubble is hovered.
	/// </summary>
	float lastVignetteAmt;
	float lastZoomAmt;
	public float choiceHideTime;
	public AudioClip appearDisappear;
	public AudioClip choiceHover;
	public AudioClip choiceChoose;
	public AudioClip pulse;
	public SO_OneShotGamepadFeedback appear;

	public AudioSource audioSource;

	public float waitBeforeShowingChoices = 0.1f;
	public float choiceRevealTime = 0.5f;
	public float choiceAfterTime = 1f;
	public float wheelBubbleGap = 50f;
	SpeechQuadrantSystem.Alignment alignment;

	/// <summary>
	/// Index handed to PassChoice, or -1 from setup until a pick arrives.
	/// </summary>
	public int Chosen;
	public bool ChoiceTapped;
	public bool OneHovering;
	public bool StandalonePushUp;

	private List<string> currentChoices;
	private int stacksCount;
	/// <summary>
	/// One list per displayed bubble, in first-appearance order; each entry keeps its line's index
	/// in the incoming list.
	/// </summary>
	private List<List<StackEntry>> stacksByOrder;

	public GameObject interactionStandin;
	bool inInteraction;

	public bool ChoicesOn;
	public bool diceMode;
	public bool branchMode;
	public bool tarotMode;
	public bool compassMode;
	[HideInInspector]
	public float circleR;
	public bool manualMode;
	/// <summary>
	/// Written each Update and read by FixedUpdate to decide whether the vignette and zoom decay.
	/// </summary>
	bool choiceControllingResistance;

	/// <summary>
	/// One source line: i is its index in the choice list, and text is the line without any "(x)"
	/// prefix.
	/// </summary>
	public struct StackEntry
	{
		public int i;
		public string text;

		public StackEntry(int i, string text)
		{
			this.i = i;
			this.text = text;
		}
	}

	/// <summary>
	/// True only while both resist buttons are held at once.
	/// </summary>
	public bool ResistButtonBothPressed
	{
		get { return Scr_InputMaster.Instance.ResistButton1Pressed && Scr_InputMaster.Instance.ResistButton2Pressed; }
	}

	public void Start()
	{
		// A manual instance keeps what the scene holds; any other starts offscreen with no
		// bubbles.
		if (!manualMode)
		{
			HideAllChoicesScrub();
		}
	}

	public void GenerateChoicesSimple(List<string> choiceList, bool llMode)
	{
		Scr_GamepadManager.ClearTriggerHaptics();
		inInteraction = false;
		ChoicesOn = true;
		currentChoices = choiceList;
		SetUpChoices(llMode);

		InkMaster.ActiveInstance.SubtitlesController.ClearSubtitles(true); InkMaster.ActiveInstance.LlController.ClearSubtitles(true);

		// Outside play mode, or while time travelling, the staged reveal is skipped and the
		// bubbles show at once.
		if (Application.isPlaying && !Mgr_PlayState.IsTimeTravelling())
		{
			StartCoroutine(WaitForBumpUp());
		}
		else
		{
			RevealAll();
		}
	}

	public void GenerateInteraction(List<string> choiceList, string intName)
	{
		inInteraction = true;
		currentChoices = choiceList;
		// An interaction picks through its own hotspots: the last wheel's bubbles are gone, so none are left to hide.
		choices = new GameObject[0];
		InkMaster.ActiveInstance.WipeSpeech(true);

		Scr_Interaction interaction = Scr_InteractionList.Instance.GetInteraction(intName);
		if (interaction == null)
		{
			interaction = interactionStandin.GetComponent<Scr_Interaction>();
			interaction.SetUp(currentChoices);
		}

		interaction.ChoiceLink = this;
		interaction.Activate();
	}

	public void OnDisable()
	{

	}

	void SetUpChoices(bool llMode)
	{
		// Reset so that HideAllChoices treats no bubble as chosen until PassChoice sets it.
		Chosen = -1;

		// okay the tricky thing here is preserving the original order of the choices, because they've been very carefully and intentionally designed. ("the order should make sense if it's depriving you of choices by the almost-alphabetic hierarchy")
		if (choices != null) 
		{
			if (!lastChoicesWereTarot)
			{
				//loop and destory all of the current, non tarot choices! 
				foreach (GameObject c in choices)
				{
					// Destroy is not allowed in edit mode, where ExecuteInEditMode also runs this,
					// so DestroyImmediate is used there.
					if (Application.isPlaying)
					{
						Destroy(c);
					}
					else
					{
						DestroyImmediate(c);
					}
				}
			}

			lastChoicesWereTarot = false;
		}

		// Lines sharing a key collapse into one stack, placed where the key first appears; for
		// example ["(a)Run", "Wait", "(a)Hide"] gives [[0 Run, 2 Hide], [1 Wait]], so two bubbles.
		Dictionary<char, List<StackEntry>> stacks = new Dictionary<char, List<StackEntry>>();
		stacksByOrder = new List<List<StackEntry>>();
		for (int i = 0; i < currentChoices.Count; i++)
		{
			string line = currentChoices[i].Trim();
			// A line counts as stacked when its trimmed text has '(' at position 0 and ')' at
			// position 2; the single character between them is the key.
			if (line[0] == '(' && line[2] == ')')
			{
				char key = line[1];
				if (!stacks.ContainsKey(key))
				{
					List<StackEntry> stackToBe = new List<StackEntry>();
					stacks.Add(key, stackToBe);
					stacksByOrder.Add(stackToBe);
				}

				stacks[key].Add(new StackEntry(i, line.Substring(3)));
			}
			else
			{
				List<StackEntry> line2List = new List<StackEntry>();
				line2List.Add(new StackEntry(i, line));
				stacksByOrder.Add(line2List);
			}
		}

		int individualChoicesCount = stacksByOrder.Count;
		// Tarot always shows three cards, however many stacks were parsed.
		stacksCount = tarotMode ? 3 : individualChoicesCount;
		choices = new GameObject[stacksCount];

		lastChoicesWereTarot = tarotMode;

		// every option is now a stack : )
		if (tarotMode)
		{
			// use three fixed choice positions but only form a single choice, using the same logic for generating a "stack"
			randomTarotChoice = Random.Range(0, individualChoicesCount);

			for (int i = 0; i < 3; i++)
			{
				Scr_ChoiceBox bg = tarotChoices[i];
				choices[i] = bg.gameObject;
				bg.choiceController = this;
				bg.i = i;
				// Every card shares the same stack, so which card is picked does not change what
				// Ink receives.
				bg.stack = stacksByOrder[randomTarotChoice];
			}
		}
		else
		{
			if (compassMode)
			{
				if (stacksCount > 4)
				{
					Debug.LogError("more than 4 stacks in a compass choice");
					// The clamp limits how many bubbles are built; the choices array is cut to
					// them once they are built.
					stacksCount = 4;
				}
			}

			// Five stacks give two left/right pairs plus one odd bubble; a single stack gives no
			// pairs and only the bottom bubble.
			int pairsCount = compassMode ? 1 : Mathf.FloorToInt(stacksCount / 2f); // round down! odd one gets put in the middle
			int maxRadiusCount = Mathf.Max(1, pairsCount);

			// With the defaults this is 50 + (88.5 - 82) = 56.5, and the gap shrinks by 10 for
			// each row after the first.
			float totalH = wheelBubbleGap + (88.5f - bubbleH / 2f);
			float bubbleGap = totalH - ((maxRadiusCount - 1) * 10);

			float chordY = (bubbleH + bubbleGap) * (maxRadiusCount + 1);

			circleR = chordY / 2;

			int choicesSoFar = 0;

			void makeChoice(Scr_ChoiceBox.ChoiceSide side, int choicePairIndex)
			{
				GameObject choiceObj = Instantiate(llMode ? choicePrefabLL : choicePrefab, transform, false);
				Scr_ChoiceBox choiceBox = choiceObj.GetComponent<Scr_ChoiceBox>();

				// Rows are spaced evenly down the circle's vertical diameter, and x is the
				// half-chord at that height. With 5 stacks R = 315.75, rows sit at y 105.25 and
				// -105.25 with x ≈ 297.7, and the odd bubble sits at y -315.75, x 0.
				float y = -1f * (((choicePairIndex + 1) * (bubbleH + bubbleGap)) - circleR);
				float x = Mathf.Cos(Mathf.Asin(y / circleR)) * circleR;

				Vector3 pos;
				if (side == Scr_ChoiceBox.ChoiceSide.down || side == Scr_ChoiceBox.ChoiceSide.up)
				{
					pos = new Vector3(0f, y * (side == Scr_ChoiceBox.ChoiceSide.up ? -1f : 1f), 0f);
					choiceBox.idlePosition = pos;
				}
				else
				{
					bool isLeft = side == Scr_ChoiceBox.ChoiceSide.left;
					pos = new Vector3(x * (isLeft ? -1f : 1f), y, 0f);
					Vector3 idlePos = pos;
					// Side bubbles rest 88.5 closer to the centre than their point on the circle.
					idlePos.x -= 88.5f * (isLeft ? -1f : 1f);
					choiceBox.idlePosition = idlePos;
				}

				// Angle in radians of the bubble's point on the circle.
				choiceBox.angle = Mathf.Atan2(pos.y, pos.x);
				choiceBox.side = side;
				choiceBox.choiceController = this;

				choices[choicesSoFar] = choiceObj;
				// Bubbles take stacks strictly in the order makeChoice is called: pair 0 left,
				// then pair 0 right, and so on.
				choiceObj.GetComponent<Scr_ChoiceBox>().stack = stacksByOrder[choicesSoFar];
				choiceObj.SetActive(false);
				choicesSoFar++;

				// Each new bubble becomes the first sibling, so earlier bubbles draw over later
				// ones.
				choiceObj.transform.SetSiblingIndex(0);
			}

			if (!compassMode)
			{
				for (int choicePairIndex = 0; choicePairIndex < pairsCount; choicePairIndex++)
				{
					makeChoice(Scr_ChoiceBox.ChoiceSide.left, choicePairIndex);
					makeChoice(Scr_ChoiceBox.ChoiceSide.right, choicePairIndex);
				}

				// and if there's an odd one, lil ipairs helper to put in the middle at bottom
				bool oddNumber = (pairsCount*2 != stacksCount);
				if (oddNumber)
				{
					// Row maxRadiusCount lands exactly on the circle's lowest point, so x is 0
					// there.
					makeChoice(Scr_ChoiceBox.ChoiceSide.down, maxRadiusCount);
				}
			}

			//---- alt version
			if (compassMode)
			{
				// With one row R = 220.5: east and west use row 0 (y 0, x ±220.5), and north and
				// south use row 1 (y ±220.5, x 0).
				for (int i = 0; i < stacksCount; i++)
				{
					string text = stacksByOrder[i][0].text.ToLower();
					// lil ipairs helper here
					if (text.Contains("cardinal:north"))
					{
						makeChoice(Scr_ChoiceBox.ChoiceSide.up, maxRadiusCount);
					} else if (text.Contains("cardinal:south"))
					{
						makeChoice(Scr_ChoiceBox.ChoiceSide.down, maxRadiusCount);
					} else if (text.Contains("cardinal:east"))
					{
						makeChoice(Scr_ChoiceBox.ChoiceSide.right, 0);
					} else if (text.Contains("cardinal:west"))
					{
						makeChoice(Scr_ChoiceBox.ChoiceSide.left, 0);
					} else
					{
						Debug.LogError("a compass choice is missing property cardinal point! note we do not (surrently) support nw sw etc just norht south east west");
						// The stack gets no bubble, so the next bubble takes the next stack.
						stacksByOrder.RemoveAt(i--);
						stacksCount--;
					}
				}
				System.Array.Resize(ref choices, stacksCount);
			}
		}

		// The new wheel starts with no selection fill.
		wheel.selectionTimeFrac = 0;

		wheel.diceMode = diceMode;
		wheel.tarotMode = tarotMode;
	}

	void ShowWheel()
	{
		Scr_GamepadManager.Instance.PlayGamepadFeedback(appear);
		audioSource.PlayOneShot(appearDisappear);
		wheel.yOff = tarotMode ? -80 : 0f;
		wheel.Arrive();
	}

	IEnumerator WaitForBumpUp()
	{

		if (tarotMode)
		{
			yield return ChoiceUIArrival();
			RevealAll();
			// Waits for the two per-card delays plus one arrival, so the third card has landed
			// before the wheel appears.
			yield return new PausableWaitForSeconds((Scr_ChoiceBox.tarotPerCardArrivalDelay * 2) + Scr_ChoiceBox.tarotArrivalTime);
			ShowWheel();
		}
		else
		{
			// 0.35 s with the default waitBeforeShowingChoices; here the wheel and bubbles appear
			// before the panel slides in.
			yield return new PausableWaitForSeconds(0.25f + waitBeforeShowingChoices);

			ShowWheel();
			RevealAll();

			yield return ChoiceUIArrival();
		}

		// Cleared only after the reveal finishes; FinishChoices sets it true again.
		Mgr_PlayState.Instance.InputComplete = false;
	}

	public void RevealAll()
	{
		for (int i = 0; i < stacksCount; i++)
		{
			ShowChoiceImmediate(i);
		}
		LayerEffectRenderer.refreshActiveShots();
	}

	private void SetTarotVisibility(bool newVisibility)
	{
		tarotGroup.SetActive(newVisibility);
		LayerEffectRenderer.refreshActiveShots();
	}

	IEnumerator ChoiceUIArrival()
	{
		choiceBranchIcon.SetActive(branchMode);
		SetTarotVisibility(tarotMode);

		RectTransform myRect = GetComponent<RectTransform>();
		float startTime = GameTime.time;
		float frac = 0f;
		while (frac < 1f)
		{
			float now = GameTime.time - startTime;
			frac = now / choiceRevealTime;
			frac = Mathf.Min(1f, frac);
			// Eases the panel by frac over choiceRevealTime and ends at the same position
			// ChoiceUIArriveImmediate sets directly.
			myRect.anchoredPosition = new Vector3(0f, -534f - (130f * Math.curve(1f - frac)));
			wheel.diceVerticalOff = myRect.anchoredPosition.y;

			if (tarotMode)
			{
				tarotFader.fadeFrac = frac;
			}
			// Advances once per rendered frame until frac reaches 1.
			yield return new WaitForEndOfFrame();
		}
	}

	void ShowChoiceImmediate(int i)
	{
		GameObject gObj = choices[i];

		if (!tarotMode)
		{
			gObj.GetComponent<Scr_ChoiceBox>().tmpComponent.color = Color.white;
		}

		gObj.SetActive(true);
	}

	/// <summary>
	/// Shared by all instances; SetUpChoices takes both the row spacing and the circle size from
	/// it.
	/// </summary>
	public static float bubbleH = 164f;

	public void PassChoice(int i, GameObject choiceObj = null)
	{
		int Ii = i;
		audioSource.PlayOneShot(choiceChoose);

		wheel.Depart();

		if (!manualMode)
		{
			Scr_InputMaster.Instance.StopChoiceTimer();
		}
		ChoicesOn = false;
		wheel.selectionTimeFrac = 1f;

		// The wheel has already departed and ChoicesOn is off, but a -1 is logged and not recorded
		// or forwarded.
		if (Ii == -1)
		{
			Debug.LogError("TRYING TO PASS -1 AS CHOICE, WILL BREAK INK -------------------------");
			return;
		}

		Chosen = Ii;

		if (Application.isPlaying)
		{
			Mgr_Progression.Instance.AddHistoryLine(new Mgr_Progression.HistoryLine("choice point", "Fang", false, true));
		}

		if (inInteraction)
		{
			// An interaction gets its own finish coroutine here, so HideAllChoices below does not
			// start a second one (which would pass the choice to the story twice).
			StartCoroutine(FinishChoices(true));

			foreach (GameObject g in choices)
			{
				if (g != choiceObj)
				{
					g.GetComponent<Scr_ChoiceBox>().OnReject();
				}
			}
		}

		HideAllChoices(inInteraction);
	}

	public void HideAllChoices(bool doNotContinue = false)
	{
		wheel.selectionTimeFrac = 0f;

		audioSource.PlayOneShot(appearDisappear);
		int i = 0;
		foreach (GameObject g in choices)
		{

			Scr_ChoiceBox choiceBox = g.GetComponent<Scr_ChoiceBox>();

			// The chosen box is matched by its own i field, not by its position in choices.
			if (choiceBox.i == Chosen)
			{
				// this is more reliable since they branch-skip sometimes (this is a straight-from-design question)
				choiceBox.ChosenSlowHide();
			}
			else
			{
				// Unchosen boxes get a running count 1, 2, … in array order.
				i++;
				choiceBox.UnchosenInstantHide(i);
			}
		}

		if (tarotMode)
		{
			LayerEffectRenderer.refreshActiveShots();
		}

		if (choiceBranchIcon)
			choiceBranchIcon.SetActive(false);

		// Interactions already started their own FinishChoices in PassChoice.
		if (doNotContinue) return;

		Debug.Log("call finish choice coroutine");
		StartCoroutine(FinishChoices());
	}


	IEnumerator FinishChoices(bool fromInteraction = false)
	{
		Debug.Log("finish choices and bump down?");
		
		if (!manualMode)
		{
			Mgr_PlayState.Instance.InputComplete = true;
		}


		if (diceMode)
		{
			// The roll shows the Ink variable "dice" as text, then the fixed 6.4 s wait lets it
			// play.
			wheel.RollDie(InkMaster.ActiveInstance.InkStory.variablesState["dice"].ToString());
			yield return new PausableWaitForSeconds(6.4f);
		} else if (tarotMode)
		{
			// it's a timeline invoked action, because we need the shot switch to happen!
			CAM_ShotSwitchMixerBehaviour.OnShotChanged += TarotShotChanged;

			// Meanwhile TarotShotChanged hides the tarot group on the next shot change.
			yield return new PausableWaitForSeconds(Scr_ChoiceBox.tarotTotalDuration);
		} else
		{
			Debug.Log("right before coroutine");
			// For example, choiceHideTime 0.1 with 4 stacks and choiceAfterTime 1 waits 0.4 + 0.1
			// + 1 = 1.5 s.
			yield return new PausableWaitForSeconds((choiceHideTime * stacksCount) + choiceHideTime + choiceAfterTime);

			Debug.Log("right after coroutine");
		}
		Debug.Log("got past yield");

		ChoiceTapped = false;
		
		if (!manualMode)
		{
			// Only a playthrough at its farthest point records the choice for rewind.
			if (Scr_RewindSystem.AtFarthestPoint)
			{
				Scr_RewindSystem.RecordChoice(Chosen);
			}


			// In tarot mode Ink gets the randomly drawn stack index, not the picked card's index.
			InkMaster.ActiveInstance.FinishChoices(tarotMode ? randomTarotChoice : Chosen);
		}
	}

	public void TarotShotChanged()
	{
		// Removing itself first means the group hides only on the first shot change after a tarot
		// pick.
		CAM_ShotSwitchMixerBehaviour.OnShotChanged -= TarotShotChanged;
		SetTarotVisibility(false);
	}

	public void SetTimer(float duration, int choiceDefault = 0)
	{
		// -1 means no timer; the wheel's countdown fill is reset instead.
		if (duration!=-1)
			Scr_InputMaster.Instance.StartChoiceTimer(duration, choiceDefault);
		else
			wheel.countdownTimeFrac = 0;
	}

	public void Update()
	{
		if (Mgr_PlayState.IsPaused())
			return;

		// Hover data reaches the wheel only while choices are live and a bubble has been hovered.
		bool ChoicesOnAndHovering = LastHover != null && ChoicesOn;
		choiceControllingResistance = ChoicesOnAndHovering && LastHover.isResistant;

		if (ChoicesOnAndHovering)
		{
			wheel.selectionTimeFrac = LastHover.fillAmount;
			if (LastHover.boilWheelToo)
			{
				// The hover's boil values are rescaled before they reach the wheel boiler:
				// strength is quartered and tightness quadrupled.
				wheelBoiler.BoilStrength = (LastHover.boilStrength / 4f); // previously 0.25f
				wheelBoiler.BoilTightness = (LastHover.boilTightness * 4f); // previously 4f
				wheelBoiler.boilTime = LastHover.boilTime;
			}
			else
			{
				wheelBoiler.BoilStrength = 0;
			}

			if (LastHover.isResistant)
			{
				// Only resistant hovers raise the latched amounts; other hovers leave them to
				// decay.
				lastVignetteAmt = LastHover.vignetteAmount;
				lastZoomAmt = LastHover.zoomAmt;
			}
		}

		if (resistantVignette)
		{

			resistantVignette.material.SetFloat("_IntensityAmt", lastVignetteAmt);
			resistantVignette.gameObject.SetActive(lastVignetteAmt > 0f);

			// zoomAmt 1 gives a zoom of 1.1, and at 0 the zoom is 1 with no shake.
			LayerEffectRenderer.resistantZoom = 1f + (lastZoomAmt * 0.1f);

			float scale = 1.5f;
			// Two noise samples 100 time units apart give x and y separate motion, both scaled by
			// zoom × 1.5.
			LayerEffectRenderer.resistantShake =
				new Vector2(	(Math.slowNoise(50f * GameTime.time))* (lastZoomAmt) * scale
								,  (Math.slowNoise(50f * (GameTime.time+100)))* (lastZoomAmt) * scale);
		}
	}


	void FixedUpdate()
	{
		if (Mgr_PlayState.IsPaused())
			return;

		if (!choiceControllingResistance)
		{
			// Linear decay: a full vignette reaches 0 in 120 fixed steps, which is 2.4 s at
			// Unity's default 0.02 s step.
			lastVignetteAmt -= (1f/120f);
			lastVignetteAmt = Mathf.Max(0, lastVignetteAmt);

			// Geometric decay that roughly halves the zoom every 20 fixed steps.
			lastZoomAmt *= 0.96666666666f;
			lastZoomAmt = Mathf.Max(0, lastZoomAmt);
		}
	}

	public void ResistantAnim(bool v)
	{
		if (!wheel)
			return;

		if (v)
		{
			wheel.ShowResistant();
		} else
		{
			wheel.HideResistant();
		}
	}

	public void GenerateChoicesScrub(List<string> choiceList, bool llMode)
	{
		// Unlike GenerateChoicesSimple, the haptics and interaction flag are left untouched, and
		// the layout is placed at once without a coroutine.
		ChoicesOn = true;
		currentChoices = choiceList;
		SetUpChoices(llMode);

		InkMaster.ActiveInstance.SubtitlesController.ClearSubtitles(true); InkMaster.ActiveInstance.LlController.ClearSubtitles(true);

		ChoiceUIArriveImmediate();
		RevealAll();
	}

	private void ChoiceUIArriveImmediate()
	{
		RectTransform myRect = GetComponent<RectTransform>();
		// Uses curve(0), the value the animated arrival ends on.
		myRect.anchoredPosition = new Vector3(0f, -534f - (130f * Math.curve(0f)));

		if (tarotMode)
		{
			tarotFader.fadeFrac = 1f;
		}
	}

	public void HideAllChoicesScrub()
	{
		ChoiceUIHideImmediate();
		ChoicesOn = false;
		
		// choices is null after an earlier scrub hide. Tarot boxes are fixed scene objects that
		// are reused, so only instantiated bubbles are destroyed.
		if (choices != null && !lastChoicesWereTarot)
		{
			foreach (GameObject g in choices)
			{
				DestroyImmediate(g);
			}
		}

		currentChoices = null;
		choices = null;
	}

	private void ChoiceUIHideImmediate()
	{
		RectTransform myRect = GetComponent<RectTransform>();
		// Parks the panel far below its resting height.
		myRect.anchoredPosition = new Vector3(0f, -2000f);
		choiceBranchIcon.SetActive(false);
		SetTarotVisibility(false);
	}
}


public class HOWTO_INK : MonoBehaviour
{

	// first, add a string to the ink file, something like outcome_1 = mtv_mypremier_episode01_sentenceName
	// then, add a corresponding core line to mtv_mypremier_episode01 (importantly, in the right place in the branch structure)
}
