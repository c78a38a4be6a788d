/*
 * Lays out the object's children in a row or column and drives Rewired navigation between them,
 * expanding a selected roulette child so its option labels slide open and the other children are
 * pushed apart. Start caches the children into the parallel arrays uiElements and transforms,
 * where index i is child i, connects roulette children to this controller, and positions
 * everything. Each Update dispatches on the selected child's type to UpdateRoulette or
 * UpdateButton. These read submit, cancel and edge-detected stick presses, then move the
 * selection, call Expand or Collapse, or raise onSelect or onEndMulti. Expand and Collapse record
 * startTime, and AnimateExpand eases positions from that time until expandDuration and
 * labelDuration have passed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Dratavex;
using Rewired;

/// <summary>
/// With SelectAndFocus, submit must expand the highlighted roulette before its options can be
/// changed. With AutoFocus, every move expands the newly selected element, and submit confirms it.
/// </summary>
public class UiMultiRoulette : UiElement {	public enum RouletteBehaviours {
		SelectAndFocus,
		AutoFocus
	}
	[Tooltip("Do we select and then click X to focus (\"SelectAndFocus\") or do we autofocus when we navigate to it (\"AutoFocus\")")]
	public RouletteBehaviours RouletteBehaviour = RouletteBehaviours.SelectAndFocus;
	/// <summary>
	/// When true, Start lays children out with SetSpacing and expands the selected one at once, and
	/// Update takes no input while an expand animation runs. When false, children sit at a plain
	/// spacing * i and a separate branch of UpdateRoulette handles input.
	/// </summary>
	public bool PLACEHOLDER_hope_mode = true;
	[Tooltip("Are the different options stacked horizontally, or vertically?")]
	public AxisDirection direction = AxisDirection.Vertical;
	/// <summary>
	/// This is a fixed step per index. In PLACEHOLDER_hope_mode, the summed "Bubble" sizes of
	/// earlier children are added to it.
	/// </summary>
	[Tooltip("Spaces between each element")]
	public float spacing = 212;
	/// <summary>
	/// AnimateExpand moves each unselected child this far away from the selected one. For example,
	/// in vertical layout with PLACEHOLDER_hope_mode off, spacing 212 and child 1 selected, child 0
	/// eases from y 0 to 152 and child 2 eases from -424 to -576.
	/// </summary>
	[Tooltip("When a roulette is expanded, will push other elements out a bit. Set to zero for no effect.")]
	public float expandedSpacingMultiplier = 152;
	/// <summary>
	/// Offset on the cross axis (x in vertical layout, y in horizontal layout) that the selected
	/// child eases to on expand and back from on collapse.
	/// </summary>
	[Tooltip("When a given UiRoulette is focused, it's pushed outwards a little bit. Set to zero for no effect.")]
	public float pushOutFocusedSpacing = 120f;
	public float expandDuration = 0.1f;
	public float labelDuration = 0.1f;
	public bool startActive = true;

	[Header("Rewired actions")]
	[SerializeField] string rewiredVertAxis = "UIVertical";
	[SerializeField] string rewiredHorizAxis = "UIHorizontal";
	[SerializeField] string rewiredSubmitAction = "Submit";
	[SerializeField] string rewiredCancelAction = "Cancel";

	/// <summary>
	/// Filled in Start from the child order, and rebuilt whenever Start runs again.
	/// </summary>
	UiElement[] uiElements;
	RectTransform[] transforms;
	/// <summary>
	/// At least one child must be absent from this list, because MovePrev and MoveNext keep
	/// stepping until they land on an element that is not in it.
	/// </summary>
	public UiElement[] Unselectable = new UiElement[0];

	bool animatingExpand;
	/// <summary>
	/// Start of the running animation, taken from Time.time when ignorePause is set and from
	/// GameTime.time otherwise.
	/// </summary>
	float startTime;
	/// <summary>
	/// When set, cancel confirms the current choice, just as submit does.
	/// </summary>
	public bool cancelIsConfirm;

	bool animatingLabels;

	/// <summary>
	/// Index into uiElements; MoveTo wraps it at both ends.
	/// </summary>
	public int selectedElement;

	bool expanded;

	/// <summary>
	/// The roulette option that was chosen when Expand ran; a cancel restores it.
	/// </summary>
	int previousExpansionSelection;
	/// <summary>
	/// How far an axis must be pushed past zero before it counts as a press; CheckGamepadNavigation
	/// releases the press once the axis falls back inside this value.
	/// </summary>
	float threshold = 0.6f;
	/// <summary>
	/// Blocks the focus colour blend while collapsing after a cancel, and is cleared when the
	/// expand animation ends.
	/// </summary>
	bool cancelled = false;

	public bool ignorePause;

	public AudioClock audioClock;

	/// <summary>
	/// Pushes the flag to every cached child, so uiElements must already be filled by Start.
	/// </summary>
	public bool Active {
		set  {   
			active = value;
			foreach (var c in uiElements) {
				c.active = value;
			}
		}
	}

	void Start() {
		// This check counts every Unselectable entry as one of this object's children.
		if (Unselectable.Length == transform.childCount) {
			Debug.LogError("UiMultiRoulette has (presumably) no selectable elements (length is identical to child count)");
		}

		uiElements = new UiElement[transform.childCount];
		transforms = new RectTransform[uiElements.Length];
		for (var i = 0; i < uiElements.Length; i++) {
			var g = transform.GetChild(i).gameObject;
			transforms[i] = g.GetComponent<RectTransform>();
			uiElements[i] = g.GetComponent<UiElement>();

			// Copies this controller's Style onto each child when ForceStyleOnAllChildren is set.
			if (ForceStyleOnAllChildren) {
				uiElements[i].Style  = Style;
				uiElements[i].GetStyle();
			}
			uiElements[i].focused = false;

			switch (uiElements[i].GetUIType()) {
				// Roulette children get SelectBehavior.None, are initialised, and receive this
				// controller's audio clock and a reference back to it.
				case UiTypes.Roulette:
					((UiRoulette)uiElements[i]).selectBehavior = SelectBehavior.None;
					((UiRoulette)uiElements[i]).Initialise();
					((UiRoulette)uiElements[i]).audioClock = audioClock;
					((UiRoulette)uiElements[i]).multiController = this;
				break;
				case UiTypes.Button: 
					break;
			}


			if (i == selectedElement) {
				uiElements[i].SetSelectedStyle();
			} else {
				uiElements[i].SetDeselectedStyle();
			}

			// In PLACEHOLDER_hope_mode, positioning is left to SetSpacing after the loop.
			if (!PLACEHOLDER_hope_mode) {
				if (direction == AxisDirection.Horizontal) {
					transforms[i].anchoredPosition = new Vector2(spacing * i, 0);
				} else if (direction == AxisDirection.Vertical) {
					transforms[i].anchoredPosition = new Vector2(0, -spacing * i);
				}
			}
		}

		if (startActive) {
			active = true;
			Debug.Log("set to active on start");
		}

		// The selected child starts out expanded.
		if (PLACEHOLDER_hope_mode) {
			SetSpacing();
			Expand();
		}
	}

	void OnEnable() {
	}

	/// <summary>
	/// Runs Start's setup again, for a controller that sets its listeners after Start.
	/// </summary>
	public void Initialize() {
		Start();
	}

	/// <summary>
	/// Searches the children, including inactive ones, on every access; ConnectedRoulettesCount
	/// runs the same search again.
	/// </summary>
	public UiRoulette[] ConnectedRoulettes => GetComponentsInChildren<UiRoulette>(true);
	public int ConnectedRoulettesCount => ConnectedRoulettes.Length;

	/// <summary>
	/// Each child needs a "Bubble" child with a RectTransform. For example, in vertical layout with
	/// spacing 212 and bubble heights 100 and 80, the children land at y 0, -312 and -604.
	/// </summary>
	void SetSpacing() {
		var spaceCounter = 0f;
		for (var i = 0; i < uiElements.Length; i++) {
			if (direction == AxisDirection.Horizontal) {
				transforms[i].anchoredPosition = new Vector2(spacing * i + spaceCounter, 0);
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.x;
			} else if (direction == AxisDirection.Vertical) {
				transforms[i].anchoredPosition = new Vector2(0, -spacing * i - spaceCounter);
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.y;
			}
		}
	}

	/// <summary>
	/// True while a stick direction stayed held through the last navigation check.
	/// </summary>
	public bool IsInMotion() {
		return prevClickedNext || prevClickedPrev;
	}

	void Update() {
		if (uiElements[selectedElement] == null) {
			return;
		}

		// bit of a lil hack, but anyway
		if (PLACEHOLDER_hope_mode && animatingExpand) {
			// Input is skipped for this frame, so selectedElement stays fixed while AnimateExpand
			// tweens it.
			AnimateExpand();
			return;
		}


		if (active) {
			// Children of any other type receive no input from this controller.
			switch (uiElements[selectedElement].UiType) {
				case UiTypes.Roulette:
					UpdateRoulette();
				break;
				case UiTypes.RouletteButton:
					UpdateButton();
				break;
				default:
				break;
			}
		}
	}

	void UpdateButton() {
		if (!active) {
			return;
		}

		// Cancel either confirms the element, when cancelIsConfirm is set, or leaves the group
		// through onEndMulti.
		if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction)) {
			if (cancelIsConfirm) {
				if (onSelect != null)
					onSelect(uiElements[selectedElement]);
				return;
			}
			if (onEndMulti != null)
				onEndMulti();
		} else {
			if (this.RewiredPlayer.GetButtonDown(rewiredSubmitAction)) {
				if (onSelect != null)
					onSelect(uiElements[selectedElement]);
				return;
			}
			CheckGamepadNavigation();
			HandleGamepadInput();
			// Keeps this frame's press state so that HandleGamepadInput acts only on the frame a
			// press begins.
			prevClickedNext = clickedNext;
			prevClickedPrev = clickedPrev;
		}
	}

	void UpdateRoulette() {
		var roulette = uiElements[selectedElement].GetComponent<UiRoulette>();
		if (roulette == null) {
			Debug.LogError("not uiRoulette on obj " + uiElements[selectedElement].gameObject.name);
		}
		switch (RouletteBehaviour) {
			case RouletteBehaviours.SelectAndFocus:
				// expand / select
				if (PLACEHOLDER_hope_mode) {
					// Because && binds tighter than ||, either submit or cancel with
					// cancelIsConfirm set confirms here. A plain cancel restores the option
					// recorded by Expand and collapses.
					if (expanded) {
						if (this.RewiredPlayer.GetButtonDown(rewiredSubmitAction) || 
							this.RewiredPlayer.GetButtonDown(rewiredCancelAction) && cancelIsConfirm) {
							// confirm
							if (onSelect != null) {
								onSelect(roulette);
							}
							Collapse();
							return;
						} else if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction)) {
							roulette.selectedRouletteOption = previousExpansionSelection;
							roulette.ResetAll();
							cancelled = true;
							Collapse();
						}
					} else if (focused) {
						CheckGamepadNavigation();
						HandleGamepadInput();
						prevClickedNext = clickedNext;
						prevClickedPrev = clickedPrev;
					}
				} else {
					// In this branch, cancel is checked before the running animation, so
					// cancelling works mid-expand.
					if (expanded) {
						if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction)) {
							if (cancelIsConfirm) {
								if (onSelect != null) {
									onSelect(roulette);
								}
							} else {
								roulette.selectedRouletteOption = previousExpansionSelection;
								roulette.ResetAll();
								cancelled = true;
							}
							Collapse();
							return;
						}
						// Submit is not read until the expand animation has finished.
						if (animatingExpand) {
							AnimateExpand();
							return;
						}

						if (rewiredPlayer.GetButtonDown(rewiredSubmitAction)) {
							if (onSelect != null) {
								onSelect(roulette);
							}
							Collapse();
							return;
						}
					} else {
						// A collapse animation keeps playing while navigation input is still
						// processed.
						if (animatingExpand) {
							AnimateExpand();
						}
						if (focused) {
							CheckGamepadNavigation();
							HandleGamepadInput();
							prevClickedNext = clickedNext;
							prevClickedPrev = clickedPrev;
						}
					}
				}
			break;
			case RouletteBehaviours.AutoFocus:
				// This reads as (cancel && cancelIsConfirm) || submit.
				if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction) && cancelIsConfirm ||
					this.RewiredPlayer.GetButtonDown(rewiredSubmitAction)) {
					if (onSelect != null)
						onSelect(roulette);
					Collapse();
					break;
				} 
				CheckGamepadNavigation();
				HandleGamepadInput();
				prevClickedNext = clickedNext;
				prevClickedPrev = clickedPrev;
			break;
		}
	}

	/// <summary>
	/// These four flags detect rising edges: the current pair is set by CheckGamepadNavigation, and
	/// the prev pair holds the last frame's values.
	/// </summary>
	bool clickedNext;
	bool clickedPrev;
	bool prevClickedNext;
	bool prevClickedPrev;

	/// <summary>
	/// Only the first frame of a press moves the selection. If both directions begin on the same
	/// frame, the previous direction takes priority over the next.
	/// </summary>
	void HandleGamepadInput() {
		switch (RouletteBehaviour) {
			case RouletteBehaviours.SelectAndFocus:
				if (clickedPrev && !prevClickedPrev) {
					MovePrev();
				} else if (clickedNext && !prevClickedNext) {
					MoveNext();
				} else if (this.RewiredPlayer.GetButtonDown(rewiredSubmitAction)) {
					Expand();
				} else if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction)) {
					if (onEndMulti != null)
						onEndMulti();
				}
			break;
			case RouletteBehaviours.AutoFocus:
				if (clickedPrev && !prevClickedPrev) {
					// The roulette being left snaps shut with no animation before the selection
					// moves.
					if (uiElements[selectedElement].UiType == UiTypes.Roulette) {
						InstantCollapse(uiElements[selectedElement]);
					}
					MovePrev();
					// MovePrev already expands roulette targets; this call also expands button
					// targets.
					Expand();
				} else if (clickedNext && !prevClickedNext) {
					if (uiElements[selectedElement].UiType == UiTypes.Roulette) {
						InstantCollapse(uiElements[selectedElement]);
					}
					MoveNext();
					Expand();
				} else if (this.RewiredPlayer.GetButtonDown(rewiredCancelAction)) {
					if (onEndMulti != null)
						onEndMulti();
				}
			break;
		}
	}

	/// <summary>
	/// Snaps the layout to the collapsed state in a single pass. The target returns to its layout
	/// position with no push-out, and the other children return to their unexpanded positions.
	/// </summary>
	void InstantCollapse(UiElement target) {
		Debug.Log("instant collapse");
		var roulette = target.GetComponent<UiRoulette>();
		target.focused = false;
		var spaceCounter = 0f;
		for (var i = 0; i < uiElements.Length; i++) {
			if (uiElements[i] == target) {
				if (direction == AxisDirection.Horizontal) {
					transforms[i].anchoredPosition = new Vector2(spacing * i + spaceCounter, 0);
				} else if (direction == AxisDirection.Vertical) {
					transforms[i].anchoredPosition = new Vector2(0, -spacing * i - spaceCounter);
				}
				if (animatingLabels && roulette != null) {
					var t = Mathf.Clamp((GameTime.time - startTime)/ labelDuration, 0, 1f);
					for (var j = 0; j < roulette.labelTransforms.Length; j++) {
						if (j != roulette.selectedRouletteOption) {
							var closedPos = roulette.GetPos(j, roulette.selectedRouletteOption);
							var distance = 31f;
							// Moves each label 31 units off its GetPos position, the same closed
							// offset that AnimateExpand eases labels from.
							var newPos = closedPos - distance * (j < roulette.selectedRouletteOption ? 1 : -1);
							roulette.labelTransforms[j].anchoredPosition = new Vector2(0, newPos);
						}
					}
				}
				if (uiElements[i].UiType == UiTypes.Roulette) {
					((UiRoulette)uiElements[i]).UpdateLabelVisibilities();
				}
			} else {
				var closedPos = -(spacing * i + spaceCounter);
				var newPos = closedPos;
				if (direction == AxisDirection.Horizontal) {
					transforms[i].anchoredPosition = new Vector2(-newPos, 0);
				} else if (direction == AxisDirection.Vertical) {
					transforms[i].anchoredPosition = new Vector2(0, newPos);
				}
			}

			// Running total of bubble sizes, which shifts every later child along the axis.
			if (direction == AxisDirection.Horizontal) {
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.x;
			} else if (direction == AxisDirection.Vertical) {
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.y;
			}
		}

	}

	/// <summary>
	/// Uses hysteresis so that a held stick counts as one press. In vertical layout, next is down
	/// and prev is up; for example, an axis of -0.7 sets clickedNext, which stays set until the
	/// axis rises to -0.6 or above.
	/// </summary>
	void CheckGamepadNavigation() {
		if (clickedNext) {
			switch (direction) {
				case AxisDirection.Horizontal:
					if (this.RewiredPlayer.GetAxis(rewiredHorizAxis) <= threshold) {
						clickedNext = false;
					}
				break;
				case AxisDirection.Vertical:
					if (this.RewiredPlayer.GetAxis(rewiredVertAxis) >= -threshold) {
						clickedNext = false;
					}
				break;

			}
		} else {
			switch (direction) {
				case AxisDirection.Horizontal:
					if (this.RewiredPlayer.GetAxis(rewiredHorizAxis) > threshold) {
						if (uiElements[selectedElement].UiType == UiTypes.Roulette && !((UiRoulette)uiElements[selectedElement]).IsInMotion()) {
							clickedNext = true;
						} else {
							clickedNext = true;
						}
					}
				break;
				case AxisDirection.Vertical:
					if (this.RewiredPlayer.GetAxis(rewiredVertAxis) < -threshold) {
						if (uiElements[selectedElement].UiType == UiTypes.Roulette && !((UiRoulette)uiElements[selectedElement]).IsInMotion()) {
							clickedNext = true;
						} else {
							clickedNext = true;
						}
					}
				break;
			}
		}

		if (clickedPrev) {
			switch (direction) {
				case AxisDirection.Horizontal:
					if (this.RewiredPlayer.GetAxis(rewiredHorizAxis) >= -threshold) {
						clickedPrev = false;
					}
				break;
				case AxisDirection.Vertical:
					if (this.RewiredPlayer.GetAxis(rewiredVertAxis) <= threshold) {
						clickedPrev = false;
					}
				break;
			}
		} else {
			switch (direction) {
				case AxisDirection.Horizontal:
					if (this.RewiredPlayer.GetAxis(rewiredHorizAxis) < -threshold) {
						if (uiElements[selectedElement].UiType == UiTypes.Roulette && !((UiRoulette)uiElements[selectedElement]).IsInMotion()) {
							clickedPrev = true;
						} else {
							clickedPrev = true;
						}
					}
				break;
				case AxisDirection.Vertical:
					if (this.RewiredPlayer.GetAxis(rewiredVertAxis) > threshold) {
						if (uiElements[selectedElement].UiType == UiTypes.Roulette && !((UiRoulette)uiElements[selectedElement]).IsInMotion()) {
							clickedPrev = true;
						} else {
							clickedPrev = true;
						}
					}
				break;
			}
		}
	}

	/// <summary>
	/// t is the elapsed time over expandDuration, clamped to 0 to 1; for example, 0.05 s into a 0.1
	/// s animation gives t = 0.5. When expanded is set the motion eases outward, and otherwise it
	/// eases back inward.
	/// </summary>
	void AnimateExpand() {
		var roulette = uiElements[selectedElement].GetComponent<UiRoulette>();
		// This must use the same clock that Expand and Collapse used to set startTime.
		var currTime = ignorePause ? Time.time : GameTime.time;
		var t = Mathf.Clamp((currTime - startTime)/ expandDuration, 0, 1f);
		var spaceCounter = 0f;
		var newPos = 0f;
		var closedPos = 0f;
		for (var i = 0; i < uiElements.Length; i++) {
			if (i == selectedElement) {
				if (PLACEHOLDER_hope_mode) {
					var position = expanded ? Easing.EaseOutCubic(0, pushOutFocusedSpacing, t) : Easing.EaseOutCubic(pushOutFocusedSpacing, 0, t);
					if (direction == AxisDirection.Horizontal) {
						transforms[i].anchoredPosition = new Vector2(spacing * i + spaceCounter, position);
					} else if (direction == AxisDirection.Vertical) {
						transforms[i].anchoredPosition = new Vector2(position, -spacing * i - spaceCounter);
					}
				} else {
					var position = expanded ? Easing.EaseOutCubic(0, pushOutFocusedSpacing, t) : Easing.EaseOutCubic(pushOutFocusedSpacing, 0, t);
					if (direction == AxisDirection.Horizontal) {
						transforms[i].anchoredPosition = new Vector2(spacing * i, position);
					} else if (direction == AxisDirection.Vertical) {
						transforms[i].anchoredPosition = new Vector2(position, -spacing * i);
					}
				} 
				// The focus colour and stroke blend in only while collapsing, and not after a
				// cancel.
				if (!expanded && !cancelled) {
					roulette.roundRect.fillColor = Color.Lerp(UiStyle.normalBGColor, UiStyle.focusBGColor, t);
					roulette.roundRect.outlineColor = Color.Lerp(UiStyle.normalBGColor, UiStyle.focusBGColor, t);
					roulette.roundRect.stroke = Mathf.Lerp(UiStyle.normalOutlineThickness, UiStyle.focusOutlineThickness, t);
				}

				if (animatingLabels && roulette != null) {
					var labelT = Mathf.Clamp((currTime - startTime)/ labelDuration, 0, 1f);
					for (var j = 0; j < roulette.labelTransforms.Length; j++) {
						if (j != roulette.selectedRouletteOption) {
							var dstPos = roulette.GetPos(j, roulette.selectedRouletteOption);
							var labelDistance = 31f;
							var labelClosedPos = dstPos - labelDistance * (j < roulette.selectedRouletteOption ? 1 : -1);
							// Labels use their own duration, so they can settle before or after
							// the bubble movement.
							var labelPos = expanded ? Easing.EaseOutSine(labelClosedPos, dstPos, labelT) : Easing.EaseOutSine(dstPos, labelClosedPos, labelT);
							roulette.labelTransforms[j].anchoredPosition = new Vector2(0, labelPos);
						}
					}
				}
			} else {
				if (PLACEHOLDER_hope_mode) {
					closedPos = -(spacing * i + spaceCounter);
				} else {
					closedPos = -spacing * i;
				}

				// Children before the selected one are offset by +multiplier and those after it by
				// -multiplier. For horizontal layout the sign is flipped when assigned, so in both
				// layouts they move away from the selected child.
				newPos = closedPos + expandedSpacingMultiplier * (i<selectedElement ? 1 : -1);
				var position = expanded ? Easing.EaseOutCubic(closedPos, newPos, t) : Easing.EaseOutCubic(newPos, closedPos, t);
				if (direction == AxisDirection.Horizontal) {
					transforms[i].anchoredPosition = new Vector2(-position, 0);
				} else if (direction == AxisDirection.Vertical) {
					transforms[i].anchoredPosition = new Vector2(0, position);
				}
			}

			if (direction == AxisDirection.Horizontal) {
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.x;
			} else if (direction == AxisDirection.Vertical) {
				spaceCounter += transforms[i].Find("Bubble").GetComponent<RectTransform>().sizeDelta.y;
			}
		}
		// The end test uses the same clock as the t values above.
		if (currTime > startTime + labelDuration) {
			animatingLabels = false;
		}

		// cancelled is cleared only here, when the expand timer runs out.
		if (currTime > startTime + expandDuration) {
			animatingExpand = false;
			cancelled = false;
		}
	}

	/// <summary>
	/// Focus passes from this controller to the selected child. The current option is recorded for
	/// cancel, and the first animation frame is drawn immediately.
	/// </summary>
	public void Expand() {
		var roulette = uiElements[selectedElement].GetComponent<UiRoulette>();
		focused = false;
		expanded = true;
		cancelled = false;
		uiElements[selectedElement].focused = true;
		if (roulette != null) {
			previousExpansionSelection = roulette.selectedRouletteOption;
			roulette.UpdateLabelVisibilities();
		}
		startTime = ignorePause ? Time.time : GameTime.time;
		animatingExpand = true;
		animatingLabels = true;
		AnimateExpand();
	}
	
	public void Collapse() {
		var roulette = uiElements[selectedElement].GetComponent<UiRoulette>();
		focused = true;
		expanded = false;
		uiElements[selectedElement].focused = false;
		if (roulette != null) {
			roulette.UpdateLabelVisibilities();
		}
		startTime = ignorePause ? Time.time : GameTime.time;
		// In PLACEHOLDER_hope_mode, unless an expand animation is still running, the collapse is
		// drawn only by the AnimateExpand call below, with t at 0.
		if (!PLACEHOLDER_hope_mode) {
			animatingExpand = true;
		}
		AnimateExpand();
	}

	/// <summary>
	/// onSelect receives the confirmed element; onEndMulti is raised when cancel leaves the group.
	/// </summary>
	public Action<UiElement> onSelect;
	public Action onEndMulti;

	/// <summary>
	/// Steps back, wrapping around, until it reaches an element that is not Unselectable.
	/// </summary>
	void MovePrev() {
		do {
			MoveTo(selectedElement - 1);	
		} while (Unselectable.Contains(uiElements[selectedElement]));
		if (RouletteBehaviour == RouletteBehaviours.AutoFocus && uiElements[selectedElement].UiType == UiTypes.Roulette) {
			Expand();
		}
	}

	void MoveNext() {
		do {
			MoveTo(selectedElement + 1);	
		} while (Unselectable.Contains(uiElements[selectedElement]));
		if (RouletteBehaviour == RouletteBehaviours.AutoFocus && uiElements[selectedElement].UiType == UiTypes.Roulette) {
			Expand();
		}
	}

	/// <summary>
	/// The sound gets the old index and the unwrapped target. For example, with 4 elements, n = -1
	/// selects index 3 and n = 4 selects index 0. An Unselectable target is neither styled nor
	/// focused, and the caller's loop moves past it.
	/// </summary>
	void MoveTo(int n) {
		// n = next, selectedElement = prev
		if (audioClock != null) {
			audioClock.PlayUiFx(selectedElement, n, 1f);
		}

		uiElements[selectedElement].focused = false;
		uiElements[selectedElement].SetDeselectedStyle();
		selectedElement = n;
		if (n < 0) {
			selectedElement = uiElements.Length - 1;
		} else if (n >= uiElements.Length) {
			selectedElement = 0;
		}
		if (!Unselectable.Contains(uiElements[selectedElement])) {
			// Buttons, and every element in PLACEHOLDER_hope_mode, take focus as soon as they are
			// selected.
			if (PLACEHOLDER_hope_mode || uiElements[selectedElement].UiType == UiTypes.RouletteButton) {
				uiElements[selectedElement].focused = true;
			}
			uiElements[selectedElement].SetSelectedStyle();
		}
	}

	Player rewiredPlayer;

	/// <summary>
	/// Fetched from Scr_InputMaster on first use and cached after that.
	/// </summary>
	public Player RewiredPlayer {
		get {
			if (rewiredPlayer == null) {
				rewiredPlayer = Scr_InputMaster.Instance.Player;
			}

			return rewiredPlayer;
		}
	}
}
