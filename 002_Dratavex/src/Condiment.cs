/*
 * Marks a selectable spice or sauce with its display sprite, category and optional preview speech
 * ID, and records its resting position for SpicesMinigame's highlight motion.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


/// <summary>
/// SpicesMinigame toggles and deselects this required button on every condiment.
/// </summary>
[RequireComponent(typeof(UiSelectable4WayButton))]
public class Condiment : MonoBehaviour {

	public string CondimentName;
	public Sprite BigImage;
	public enum CondimentTypes { spice, sauce };
	public CondimentTypes CondimentType;
	public string PreviewSpeechID;


	Button button;
	Transform t;

	public AnimationCurve animationCurve;
	public Vector3 startPos;

	private SpicesMinigame controller;

	void Awake()
	{
		// The GameObject's name becomes the value SpicesMinigame writes into the spiceChoice or
		// sauceChoice ink variable.
		this.CondimentName = gameObject.transform.name;
	}

	// Use this for initialization
	void Start() {
		this.controller = GameObject.Find("Controller").GetComponent<SpicesMinigame>();
		this.button = this.GetComponent<Button>();
		this.t = GetComponent<Transform>();
		// The highlight bump is measured from this resting position.
		this.startPos = this.t.localPosition;
	}
}
