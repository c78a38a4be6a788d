/*
 * Runs a two-step condiment choice, a spice and then a sauce, stepped by ContinueSpiceMG through
 * Start, FirstSelection and SecondSelection. Only the buttons of the category being picked are
 * active; previewing a condiment disables that category, shows an enlarged image, blurs every
 * LayerEffectFilterBlur and may play a bark, and ClosePreview undoes this. SelectCondiment stores
 * the chosen name in a global ink variable and advances the state. After the spice, the minigame
 * pauses, and ResumeMinigame re-enables the cameras and calls ContinueSpiceMG again to open the
 * sauce step; after the sauce it finishes with -1.
 */
using System.Collections.Generic;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class SpicesMinigame : Scr_MinigameControl
{
	public GameObject SelectionIcon;

	private gameStates GameState;
	enum gameStates { Start, FirstSelection, SecondSelection }

	public AnimationCurve animationCurve;

	public Material HighlightMaterial;
	public Material UnhighlightMaterial;
	public float highlightBump;

	public List<Condiment> spices = new List<Condiment>();
	public List<Condiment> sauces = new List<Condiment>();

	private View previousView = null;

	public Transform PreviewPane;
	public Transform DrawerPane;
	private bool previewing = false;
	private Condiment currentSelection = null;

	/// <summary>
	/// Static, so any value would be shared across instances.
	/// </summary>
	static SelectableObject selection;

	public override int NumEndings{ get { return 0; }}

	public override void ChooseRandomEnding()
	{
		// Random.value above 0.5 gives ending 1, otherwise 0.
		FinishMinigame(UnityEngine.Random.value > 0.5f?1:0);
	}

	protected override void BeginGameplay()
    {
		GameState = gameStates.Start;
		foreach (Condiment c in this.sauces)
		{
			c.GetComponent<UiSelectable4WayButton>().Active = false;
		}
		foreach (Condiment c in this.spices)
		{
			c.GetComponent<UiSelectable4WayButton>().Active = true;
		}
		ViewController.RebuildViewsList();
		// Cuts straight to the first view before the ink dialogue starts.
		ViewController.ChangeShotToInstant(ViewController.Views[0], 0, 0);
		AdvanceInkDialogue();
    }

	public void ContinueSpiceMG()
	{
		switch (this.GameState)
		{
			// Start is the state during spice picking; leaving it hides the drawer, ends the shot
			// and pauses until ResumeMinigame.
			case gameStates.Start:
				this.GameState = gameStates.FirstSelection;
				foreach (Condiment c in this.spices)
				{
					c.GetComponent<UiSelectable4WayButton>().Active = false;
				}
				this.DrawerPane.gameObject.SetActive(false);
				ViewController.ShotEnd(ViewController.Views[0]);
				PauseMinigame();
				break;
			case gameStates.FirstSelection:
				ViewController.ChangeShotToInstant(ViewController.Views[0], 0, 0);
				this.DrawerPane.gameObject.SetActive(true);
				// Moves focus onto the "marinara" button so the sauce step opens with a selection.
				GameObject.Find("marinara").GetComponent<UiSelectable4WayButton>().Select(UiSelectable4WayButton.Directions.up);
				this.GameState = gameStates.SecondSelection;
				AdvanceInkDialogue();
				foreach (Condiment c in this.sauces)
				{
					c.GetComponent<UiSelectable4WayButton>().Active = true;
				}
				break;
			case gameStates.SecondSelection:
				this.DrawerPane.gameObject.SetActive(false);
				ViewController.ShotEnd(ViewController.Views[0]);
				FinishMinigame(-1);
				break;
		}
	}

	public void PreviewObject(Condiment condiment)
	{
		if (condiment.CondimentType == Condiment.CondimentTypes.spice)
		{
			foreach (Condiment c in this.spices)
			{
				c.GetComponent<UiSelectable4WayButton>().Active = false;
			}
		}
		else
		{
			foreach (Condiment c in this.sauces)
			{
				c.GetComponent<UiSelectable4WayButton>().Active = false;
			}
		}
		this.PreviewPane.gameObject.SetActive(true);
		Image img = this.PreviewPane.Find("CondimentImage").GetComponent<Image>();
		img.sprite = condiment.BigImage;
		this.previewing = true;
		this.currentSelection = condiment;
		var allEffects = FindObjectsOfType<LayerEffectFilterBlur>();
		foreach(LayerEffectFilterBlur lefb in allEffects)
        {
			lefb.blurAmt = 10f;
		}
		this.AnimatePreview();
		// A null speech ID skips the bark.
		if(condiment.PreviewSpeechID != null) this.CallBark(condiment.PreviewSpeechID);
	}

	public void AnimatePreview()
	{
		RectTransform condimentRect = this.PreviewPane.Find("CondimentImage").GetComponent<RectTransform>();
		// The image starts at (0, -750) sized 1000, then over 0.25 moves to the origin and grows
		// to 1400.
		condimentRect.localPosition = new Vector2(0, -750);
		condimentRect.sizeDelta = new Vector2(1000, 1000);
		StartCoroutine(Dratavex.CoroutineAnimations.MoveRectTransform(new Vector2(0.0f, 0.0f), condimentRect, 0.25f, this.animationCurve));
		StartCoroutine(Dratavex.CoroutineAnimations.ScaleRectTransform(new Vector2(1400, 1400), condimentRect, 0.25f, this.animationCurve));
	}

	/// <summary>
	/// Needs currentSelection set by PreviewObject; it re-enables only that condiment's category.
	/// </summary>
	public void ClosePreview(bool wipeSpeech = true)
	{
		if (this.currentSelection.CondimentType == Condiment.CondimentTypes.spice)
		{
			foreach (Condiment c in this.spices)
			{
				c.GetComponent<UiSelectable4WayButton>().Active = true;
			}
		}
		else
		{
			foreach (Condiment c in this.sauces)
			{
				c.GetComponent<UiSelectable4WayButton>().Active = true;
			}
		}
		if (wipeSpeech)
			InkMaster.ActiveInstance.WipeSpeech();
		this.PreviewPane.gameObject.SetActive(false);
		var allEffects = FindObjectsOfType<LayerEffectFilterBlur>();
		foreach (LayerEffectFilterBlur lefb in allEffects)
		{
			lefb.blurAmt = 0;
		}
	}

	public void HighlightCondiment(Condiment c)
	{
		c.GetComponent<Image>().material = this.HighlightMaterial;
		// SetSelectedGameObject is called only when the selection actually changes.
		if(EventSystem.current.currentSelectedGameObject != c.gameObject) EventSystem.current.SetSelectedGameObject(c.gameObject);
		Vector3 start = c.startPos;
		// The raise is measured from the stored startPos, so repeated highlights reach the same
		// height.
		StartCoroutine(Dratavex.CoroutineAnimations.MoveTransform(
			new Vector3(start.x, start.y+this.highlightBump, start.z),
			c.transform,0.1f,animationCurve));
		StartCoroutine(Dratavex.CoroutineAnimations.MoveTransform(
		this.SelectionPosition(c.transform),
		this.SelectionIcon.transform, 0.2f, animationCurve));
	}

	private Vector3 SelectionPosition(Transform t)
	{
		// Places the icon a quarter of the sprite's height below the condiment, plus 1: y 100 with
		// bounds height 8 gives 99.
		Vector3 pos = t.localPosition;
		Bounds bounds = t.GetComponent<Image>().sprite.bounds;
		float yPos = pos.y - bounds.size.y/4 + 1;
		return new Vector3(pos.x, yPos, pos.z);
	}

	public void UnhighlightCondiment(Condiment c)
	{
		c.GetComponent<Image>().material = this.UnhighlightMaterial;
		// The lowering starts from the current position rather than startPos.
		Vector3 start = c.transform.localPosition;
		StartCoroutine(Dratavex.CoroutineAnimations.MoveTransform(
			new Vector3(start.x, start.y - this.highlightBump, start.z),
			c.transform, 0.1f, animationCurve));
	}

	public void SelectCondiment()
	{
		this.ClosePreview(false);
		// deselect
		Condiment zoomed = this.currentSelection;
		zoomed.GetComponent<UiSelectable4WayButton>().Deselect();
		if(zoomed.CondimentType == Condiment.CondimentTypes.spice)
		{
			// CondimentName is the GameObject name set in Condiment.Awake.
			Mgr_InkVariables.Instance.ChangeGlobalVar("spiceChoice", zoomed.CondimentName, true);
		}
		else
		{
			Mgr_InkVariables.Instance.ChangeGlobalVar("sauceChoice", zoomed.CondimentName, true);
		}
		this.ContinueSpiceMG();
	}

	public override void ResumeMinigame()
	{
		for (int i = 0; i < Cameras.Length; i++)
		{
			// Cameras are re-enabled before the state advances into the sauce step.
			Cameras[i].enabled = true;
		}
		ContinueSpiceMG();
	}

}
