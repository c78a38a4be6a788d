/*
 * Plays a button prompt's press animation, in edit mode too, by stepping a time t through scale
 * curves and colour gradients. OnEnable takes the animation length from the last key of
 * xScaleCurve and parks t at the end, so nothing plays until Press or Hold rewinds t to 0.
 * LateUpdate then advances t each frame up to the end, or up to holdT while held, and StopHolding
 * lets it run on to the end.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

[ExecuteAlways]
[AddComponentMenu("UI/UI Button Prompt")]
[RequireComponent(typeof(Image))]
public class UiButtonPromptAnimator : MonoBehaviour {

	[Header("Refs")]
	[SerializeField]
	private Image image = null;
	[SerializeField]
	private TextMeshProUGUI text = null;

	[Header("Tweaks")]
	[SerializeField]
	private bool pauseOnGamePause = false;

	[SerializeField]
	private float holdT = 0.1f;
	[SerializeField]
	private float animSpeed = 1f;
	[SerializeField]
	private AnimationCurve xScaleCurve = new AnimationCurve();
	[SerializeField]
	private AnimationCurve yScaleCurve = new AnimationCurve();
	[SerializeField]
	private Gradient gradient = new Gradient();
	[SerializeField]
	private Gradient textGradient = new Gradient();

	bool playing = true;
	bool held = false;
	float totalTime = -1;
	float t;

	public RectTransform rt { get { return transform as RectTransform; } }
	public bool ButtonHeld { get { return held; } }

	void OnEnable()
    {
		if (xScaleCurve.keys.Length == 0)
		{
			// With no keys, totalTime is -1, so t is never below it and LateUpdate never animates.
			totalTime = -1;
			return;
		}

		totalTime = xScaleCurve.keys[xScaleCurve.keys.Length - 1].time;
		t = totalTime;
	}

	void LateUpdate ()
    {
		if (!playing || t >= totalTime)
			return;
		
		// For example, with totalTime 0.5 and animSpeed 2, a press plays out in 0.25 s of the
		// chosen clock.
		float deltaTime = (pauseOnGamePause ? GameTime.deltaTime : Time.deltaTime) * animSpeed;

		if (!held)
			t = Mathf.Min(t + deltaTime, totalTime);
		else
			t = Mathf.Min(t + deltaTime, holdT);

		SetT(t);
	}

	private void SetT(float t)
	{
		this.t = t;

		rt.localScale = new Vector3(
			xScaleCurve.Evaluate(t),
			yScaleCurve.Evaluate(t),
			1);

		if (image != null)
		{
			// The scale curves use raw t, while the gradients use t as a fraction of totalTime.
			image.color = gradient.Evaluate(t / totalTime);
		}

		if (text != null)
		{
			text.color = textGradient.Evaluate(t / totalTime);
		}
	}

	public void Press()
	{
		held = false;
		SetT(0);
	}

	public void Hold()
	{
		held = true;
		SetT(0);
	}

	public void StopHolding()
	{
		held = false;
	}
}
