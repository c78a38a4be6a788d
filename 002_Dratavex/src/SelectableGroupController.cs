/*
 * Keeps one selected index over a list of SelectableElements that are gathered from children in
 * Awake. Each element's onSelected is pointed at OnSelected, so selecting an element directly
 * deselects the previous one. The selection moves by index through SelectElement or the property
 * setter, by stepping to the next or previous usable element, or is cleared to -1. The stepping
 * and direct-select paths all funnel through SelectElement, which stores the index, calls
 * OnSelectionChanged, deselects the old element and selects the new one. Refresh lets a poller
 * detect changes between calls.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class SelectableGroupController : MonoBehaviour {
	public SelectionChangeCallback onSelectionChanged;

	public List<SelectableElement> elements = new List<SelectableElement>();
	public int selectedElementIndex {
		get { return _selectedElementIndex; }
		set { SelectElement(value); }
	}

	public int Count {
		get {
			return elements.Count;
		}
	}

	public int _selectedElementIndex = 0;

	public AudioClip selectionChangedAudio;
	public float sfxVol = 1f;

	public void Awake() {
		FindSelectableListInChildren();
		RefreshDelegates();
	}

	public void FindSelectableListInChildren() {
		SetSelectableList(GetComponentsInChildren<SelectableElement>());
	}

	public void SetSelectableList(SelectableElement[] selectables) {
		elements = selectables.ToList();
	}

	/// <summary>
	/// Plain assignment replaces any handler already on each element's onSelected.
	/// </summary>
	public void RefreshDelegates() {
		foreach (var element in elements) {
			element.onSelected = OnSelected;
		}
	}

	public void OnSelected(SelectableElement selectable) {
		// The setter runs SelectElement, which already deselects the previous element. By the time
		// of the check below, the Deselect call finds nothing to do. An element not in the list
		// yields index -1.
		int prevElement = selectedElementIndex;
		selectedElementIndex = elements.IndexOf(selectable);

		if (selectedElementIndex != prevElement) {
			SelectableElement lastElement = prevElement < 0 || prevElement >= elements.Count ? null : elements[prevElement];
			if (lastElement != null) lastElement.Deselect();
		}
	}

	public SelectableElement GetSelectedElement() {
		return selectedElementIndex >= 0 && selectedElementIndex < elements.Count ? elements[selectedElementIndex] : null;
	}

	public bool SelectNextElement(bool wrapAround = false, bool includeInactive = false) {
		// Certain input gestures speedrun SelectNextElement and end up executing it when, say, the group is hidden
		// Checking this ensures those inputs don't get through

		if (!isActiveAndEnabled) {
			return false;
		}

		SelectableElement currentSelectedElement = GetSelectedElement();

		// For example, with 4 elements, index 3, wrapAround on and element 0 disabled, the search
		// wraps to 0, skips it and lands on 1. Without wrapAround, it returns false at the end of
		// the list.
		int i = selectedElementIndex + 1;
		while (true) {
			if (i >= elements.Count) {
				if (!wrapAround) break;

				i = 0;

				if (i >= elements.Count) {
					break;
				}
			}

			if ((includeInactive || elements[i].isActiveAndEnabled) && elements[i].interactable) {
				// Assigning through the property runs SelectElement, which already deselects the
				// old element and selects the new one with notify. The next two calls then find
				// those states already set.
				selectedElementIndex = i;

				if (currentSelectedElement != null) currentSelectedElement.Deselect();
				GetSelectedElement().Select(true);

				return true;
			}
			else {
				if (i == elements.Count - 1 && !wrapAround) {
					break;
				}
			}

			i++;
		}

		return false;
	}

	public bool SelectPreviousElement(bool wrapAround = false, bool includeInactive = false) {
		// Certain input gestures speedrun SelectPreviousElement and end up executing it when, say, the group is hidden
		// Checking this ensures those inputs don't get through

		if (!isActiveAndEnabled) {
			return false;
		}

		SelectableElement currentSelectedElement = GetSelectedElement();

		// From index 0 without wrapAround, this returns false. An index of -1 starts at -2, which
		// wraps to the last element when wrapAround is on.
		int i = selectedElementIndex - 1;
		while (true) {
			if (i < 0) {
				if (!wrapAround) break;
				i = elements.Count - 1;

				if (i < 0) {
					break;
				}
			}

			if ((includeInactive || elements[i].isActiveAndEnabled) && elements[i].interactable) {
				selectedElementIndex = i;
				
				if (currentSelectedElement != null) currentSelectedElement.Deselect();
				GetSelectedElement().Select(true);

				return true;
			}
			else {
				if (i == 0 && !wrapAround) {
					break;
				}
			}

			i--;
		}

		return false;
	}

	public void SelectElement(int index) {
		// The sound plays even when the index is unchanged.
		Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(selectionChangedAudio, sfxVol);

		if (index != selectedElementIndex) {
			int prevElement = selectedElementIndex;
			// The field is written before any callbacks run, so when the newly selected element
			// re-enters through OnSelected, it sees the same index and changes nothing. The index
			// is not range-checked: an out-of-range value is stored, and GetSelectedElement then
			// returns null, so nothing gets selected.
			_selectedElementIndex = index;

			OnSelectionChanged(prevElement, index);
			
			SelectableElement lastElement = prevElement < 0 || prevElement >= elements.Count ? null : elements[prevElement];
			if (lastElement != null) lastElement.Deselect();
			
			if (GetSelectedElement() != null) GetSelectedElement().Select(true);
		}
	}

	/// <summary>
	/// Same as SelectElement, but the new element is selected without its OnSelected audio. The
	/// change sound and OnSelectionChanged still happen.
	/// </summary>
	public void SelectElementNoNotify(int index) {
		Mgr_Audio.Instance.mainOneshotCtrl.sourceA.PlayOneShot(selectionChangedAudio, sfxVol);

		if (index != selectedElementIndex) {
			int prevElement = selectedElementIndex;
			_selectedElementIndex = index;

			OnSelectionChanged(prevElement, index);
			
			SelectableElement lastElement = prevElement < 0 || prevElement >= elements.Count ? null : elements[prevElement];
			if (lastElement != null) lastElement.Deselect();

			if (GetSelectedElement() != null) GetSelectedElement().SelectNoNotify();
		}
	}

	/// <summary>
	/// Returns the selection to the first element without sound or notification.
	/// </summary>
	public void ResetIndex() {
		// The previously selected element keeps its selected state, and OnSelectionChanged is not
		// called.
		_selectedElementIndex = 0;
	}

	/// <summary>
	/// True when the selection changed since the last call.
	/// </summary>
	public bool Refresh() {
		// _lastRefreshedIndex starts at -1, so the first call returns true unless the selection is
		// -1.
		bool changed = _lastRefreshedIndex != _selectedElementIndex;
		_lastRefreshedIndex = _selectedElementIndex;
		return changed;
	}

	public int _lastRefreshedIndex = -1;

	/// <summary>
	/// Moves the selection by that many interactable elements, forwards for a positive count.
	/// </summary>
	public void StepTowards(int steps) {
		// Each step moves without wrapping, so steps past either end change nothing. For example,
		// -2 makes two SelectPreviousElement calls.
		for (int i = 0; i < Mathf.Abs(steps); i++) {
			if (steps > 0) SelectNextElement();
			else SelectPreviousElement();
		}
	}

	public virtual void OnSelectionChanged(int previousIndex, int newIndex) {
		if (onSelectionChanged != null)
			onSelectionChanged(previousIndex, newIndex);
	}

	public SelectableElement GetElement(int index) {
		// Indexes at or past Count give null; any other index goes to the list indexer.
		if (index >= elements.Count)
			return null;

		return elements[index];
	}

	public void ClearSelection() {
		SelectableElement currentSelectedElement = GetSelectedElement();

		int prevElement = _selectedElementIndex;
		// The field is written directly, so no change sound plays, and OnSelectionChanged fires
		// even when the selection was already -1.
		_selectedElementIndex = -1;
		OnSelectionChanged(prevElement, -1);

		if (currentSelectedElement != null) {
			currentSelectedElement.Deselect();
		}
	}

	public delegate void SelectionChangeCallback(int previousIndex, int newIndex);
}
