/*
 * A UI element that tracks selected and hover states, tints its graphics with an intensity chosen
 * from those states, and plays select and submit audio. Hover counts only while the pointer is
 * inside, the element is interactable, and no entry in the shared static ignoreHoverReasons has
 * value true. Select and Deselect act only on a real change: they flip the flag, invoke onSelected
 * or onDeselected, and reapply intensity. AddIgnoreHoverReason and RemoveIgnoreHoverReason edit
 * the shared reasons and fire static callbacks, but they do not refresh any element's hover state
 * themselves.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class SelectableElement : Interactable, IPointerEnterHandler, IPointerExitHandler {
	public static IgnoreCallback onShouldStartIgnoringHover = delegate() { };
	public static IgnoreCallback onShouldStopIgnoringHover = delegate() { };

	[Header("Tweaks")]
	[HideInInspector]
	[SerializeField]
	public bool _selectOnPointerEnter;
	[HideInInspector]
	[SerializeField]
	public bool _useDefaultIntensityTransition;
	[HideInInspector]
	[SerializeField]
	public float _selectedIntensity;
	[HideInInspector]
	[SerializeField]
	public float _hoverIntensity;
	[HideInInspector]
	[SerializeField]
	public float _baseIntensity;
	[HideInInspector]
	[SerializeField]
	public float _transitionTime;
	[HideInInspector]
	[SerializeField]
	public Graphic[] _graphicsToTint;

	public SelectedCallback onSelected;
	public SelectedCallback onDeselected;
	public SelectedCallback onSubmit;

	public bool isSelected {
		get { return _isSelected; }
		set { _isSelected = value; }
	}

	public bool isHovering {
		get;
		set;
	}

	/// <summary>
	/// Evaluated fresh on every access; it is true if any reason's value is true.
	/// </summary>
	public static bool shouldIgnoreHover {
		get {
			for (int i = 0; i < ignoreHoverReasons.reasons.Count; i++) {
				if (ignoreHoverReasons.reasons[i].value == true) return true;
			}

			return false;
		}
	}

	public AudioClip selectAudio;
	public AudioClip submitAudio;
	public float sfxVol = 1f;

	public bool _isSelected;
	public bool _pointerInside;

	/// <summary>
	/// Re-evaluating hover on enable and disable keeps the begin and end hover events and the
	/// intensity in step with the current state.
	/// </summary>
	public override void OnEnable() {
		base.OnEnable();
		RefreshHoverState();
	}

	public override void OnDisable() {
		base.OnDisable();
		RefreshHoverState();
	}

	public void Select() {
		Select(false);
	}

	/// <summary>
	/// notify only decides whether OnSelected plays its audio; the onSelected callback fires either
	/// way. Select() and SelectNoNotify both pass false.
	/// </summary>
	public void Select(bool notify) {
		if (!_isSelected) {
			if (notify) OnSelected();

			// The flag is set before onSelected runs, so a listener that calls Select again on
			// this element finds it already selected and does nothing.
			_isSelected = true;

			if (onSelected != null)
				onSelected(this);

			SetIntensity(GetIntensityBasedOnState());
		}
	}

	public void SelectNoNotify() {
		Select(false);
	}

	public virtual void OnSelected() {
		if (selectAudio != null)
			Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(selectAudio, sfxVol);
	}

	public void Deselect() {
		Deselect(false);
	}

	public void Deselect(bool notify) {
		if (_isSelected) {
			if (notify) OnDeselected();

			_isSelected = false;

			if (onDeselected != null)
				onDeselected(this);

			SetIntensity(GetIntensityBasedOnState());
		}
	}

	public virtual void OnDeselected() {
		
	}

	public void Submit() {
		OnSubmit();
	}

	public virtual void OnSubmit() {
		if (submitAudio != null)
			Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(submitAudio, sfxVol);
	}

	public static Reasonator ignoreHoverReasons = new Reasonator();

	public void OnPointerEnter(PointerEventData eventData) {
		_pointerInside = true;

		// Selection happens before the hover refresh, so the intensity applied there already uses
		// the selected value.
		if (_selectOnPointerEnter)
			Select();
		
		RefreshHoverState();
	}

	public virtual void OnBeginHover() {

	}

	public void OnPointerExit(PointerEventData eventData) {
		_pointerInside = false;
		RefreshHoverState();
	}

	public virtual void OnEndHover() {

	}

	public void RefreshHoverState() {
		// An active ignore reason overrides the pointer, so hovering stays false even with the
		// pointer inside.
		bool hovering = shouldIgnoreHover ? false : (_pointerInside && interactable);

		if (hovering != isHovering) {
			// Trigger hover started/ended events
			if (hovering) OnBeginHover();
			else OnEndHover();
			
			// Set hover state, color, and audio
			isHovering = hovering;
			SetIntensity(GetIntensityBasedOnState());

			// The hover sound plays only when hovering starts, not when it ends.
			if (hovering && interactable && selectAudio != null)
				Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(selectAudio, sfxVol);
		}
	}

	public void GetGraphicsIfRequired() {
		// The child graphics are looked up only while the array is null, and the result is kept
		// for later calls.
		if (_graphicsToTint == null) {
			_graphicsToTint = GetComponentsInChildren<Graphic>();
		}
	}

	public void SetTint(Color color) {
		// SetTint and SetIntensity do nothing unless _useDefaultIntensityTransition is on.
		if (_useDefaultIntensityTransition) {
			GetGraphicsIfRequired();
			for (int i = 0; i < _graphicsToTint.Length; i++) {
				_graphicsToTint[i].color = color;
			}
		}
	}

	public void SetIntensity(float intensity) {
		if (_useDefaultIntensityTransition) {
			GetGraphicsIfRequired();
			for (int i = 0; i < _graphicsToTint.Length; i++) {
				_graphicsToTint[i].SetIntensity(intensity);
			}
		}
	}

	public float GetIntensityBasedOnState() {
		// Selected outranks hover, which outranks base. For example, an element that is both
		// selected and hovered uses _selectedIntensity.
		return isSelected ? _selectedIntensity : (isHovering ? _hoverIntensity : _baseIntensity);
	}

	public delegate void IgnoreCallback();

	public delegate void SelectedCallback(SelectableElement selectable);
	public delegate void SubmittedCallback(SelectableElement selectable);

	public static int AddIgnoreHoverReason(string reason) {
		int id = ignoreHoverReasons.AddReason(reason, true);

		// This fires on every add, even when another reason already has hover ignored.
		onShouldStartIgnoringHover();
		return id;
	}

	public static void RemoveIgnoreHoverReason(int reasonId) {
		ignoreHoverReasons.RemoveReason(reasonId);

		onShouldStopIgnoringHover();
		return;
	}
}
