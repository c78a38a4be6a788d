using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Dratavex;
using TMPro;

//This class exists as a way to show a player how to control something (with an optional input lock period), but will accept their input (if told) as instant submit later on
[RequireComponent(typeof(CanvasGroup))]
public class UIPromptButton : MonoBehaviour
{
	[Header("Settings")]
	[RewiredAction]
	public string RewiredString;

	/// <summary>
	/// Seconds the action must be held. A value of 0 submits on the first visible frame and turns
	/// the meter off.
	/// </summary>
	public float HoldTime;
	enum SubmitFillBehaviour
	{
		Hold, Unfill, ResetImmediately
	}
	[SerializeField] SubmitFillBehaviour submitFillBehaviour;

	/// <summary>
	/// Progress from 0 to HoldTime
	/// </summary>
	public float HoldProgress { get; private set; }

	public float Visibility 
	{
		get
		{
			return canvasGroup.alpha;
		}
		set 
		{
			canvasGroup.alpha = value;
			if (value <= 0f)
			{
				// Hiding the prompt completely clears any partial hold and any submitted lock.
				ResetHold();
			}
		}
	}

	[Header("References")]
	[SerializeField] CircleMeter circleMeter;
	[SerializeField] RectTransform iconRectTransform;

	CanvasGroup canvasGroup;

	SimpleTween buttonPressTween = new SimpleTween(0.25f);

	bool hasSubmitted = false;

	public UnityEvent OnSubmit;

	#region Unity methods

	void Awake()
	{
		canvasGroup = GetComponent<CanvasGroup>();
	}

	void Start()
	{
		circleMeter.enabled = (HoldTime > 0f);
	}


	void Update()
	{
		// While paused or fully transparent, progress, the meter and the press tween all freeze.
		if (Mgr_PlayState.IsPaused() || canvasGroup.alpha == 0f)
		{
			return;
		}

		if (Scr_InputMaster.Instance.Player.GetButtonDown(RewiredString))
		{
			//don't count paused time, thankyouverymuch
			buttonPressTween.startIn(0);
		}

		//Handle filling and unfilling
		if (Scr_InputMaster.Instance.Player.GetButton(RewiredString) && !hasSubmitted)
		{
			HoldProgress += Time.deltaTime;
		}
		else if (HoldProgress > 0)
		{
			// fill remains if has submitted and proper behaviour 
			if (!hasSubmitted || submitFillBehaviour != SubmitFillBehaviour.Hold) 
			{
				HoldProgress -= Time.deltaTime;
			}
		}

		//Handle activation
		if (!hasSubmitted && HoldProgress >= HoldTime)
		{
			Submit();
		}
		// Clamped after the submit check, so a frame that overshoots HoldTime still submits.
		HoldProgress = Mathf.Clamp(HoldProgress, 0, HoldTime);

		//Handle and print recheck
		if (HoldTime > 0f && !Scr_InputMaster.Instance.Player.GetButton(RewiredString) && HoldProgress == 0)
		{
			ResetHold();
		}
		if (circleMeter.isActiveAndEnabled)
		{
			// With HoldTime 0 this would divide by zero. Start disables the meter in that case.
			circleMeter.EndFrac = HoldProgress / HoldTime;
		}

		if (buttonPressTween.Tweening)
		{
			iconRectTransform.localScale = Vector3.one *
				Mathf.Lerp(0.9f, 1f, Dratavex.Math.curve(buttonPressTween.getFrac(false), 2, true));
		}
	}

	#endregion


	/// <summary>
	/// Triggers OnSubmit event regardless of if hold has completed, and locks out submit until ResetHold is called (when the player lets go)
	/// </summary>
	public void Submit()
	{
		if (submitFillBehaviour == SubmitFillBehaviour.ResetImmediately)
		{
			HoldProgress = 0;
		}
		hasSubmitted = true;
		OnSubmit.Invoke();
	}

	public void ResetHold()
	{
		hasSubmitted = false;
		HoldProgress = 0f;
	}

	void OnValidate()
	{
		if (HoldTime < 0)
		{
			HoldTime = 0;
		}

		// Hides the meter while editing whenever there is no hold to show.
		circleMeter.gameObject.SetActive(HoldTime > 0);
	}
}
