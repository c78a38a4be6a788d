/*
 * Flips the active state of a group of menu objects from a UI button. UiToggle takes the
 * navigation of the first active item's Selectable, falling back to the first item's. When
 * toggling in place, it passes that navigation to each item about to be shown. CheckNav then
 * focuses that item's Selectable and splices it into the up/down chain in place of the item being
 * hidden.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class DebugMenuMainButtonToggle : MonoBehaviour {
	[SerializeField]
	private GameObject[] itemsToToggle;

	[SerializeField]
	private bool toggleInPlace;

	private void CheckNav(GameObject gob, Navigation prevNav) {
		Selectable selectable = gob.GetComponentInChildren<Selectable>();

		if (selectable) {
			EventSystem.current.SetSelectedGameObject(selectable.gameObject);

			Navigation selNav = selectable.navigation;

			// A selectable with no vertical links of its own borrows its predecessor's links. One
			// with existing links keeps them.
			if (selNav.selectOnUp == null && selNav.selectOnDown == null) {
				selNav.selectOnUp = prevNav.selectOnUp;
				selNav.selectOnDown = prevNav.selectOnDown;
				selectable.navigation = selNav;
			}

			// The neighbours are rewired to point at the new selectable. Navigation is a struct,
			// so each copy is edited and assigned back.
			if (prevNav.selectOnUp != null) {
				Navigation _prevNav = prevNav.selectOnUp.navigation;
				_prevNav.selectOnDown = selectable;
				prevNav.selectOnUp.navigation = _prevNav;
			}
			if (prevNav.selectOnDown != null) {
				Navigation _prevNav = prevNav.selectOnDown.navigation;
				_prevNav.selectOnUp = selectable;
				prevNav.selectOnDown.navigation = _prevNav;
			}
		}
	}

	public void UiToggle() {
		if (itemsToToggle.Length == 0) {
			return;
		}

		Navigation prevNav = itemsToToggle[0].GetComponentInChildren<Selectable>().navigation;

		foreach (GameObject go in itemsToToggle) {
			if (go.activeInHierarchy) {
				prevNav = go.GetComponentInChildren<Selectable>().navigation;
				break;
			}
		}

		foreach (GameObject go in itemsToToggle) {
			// This is read before SetActive below, so it reflects the state prior to flipping.
			bool activated = go.activeInHierarchy;

			if (toggleInPlace && !activated) {
				CheckNav(go, prevNav);
			}

			go.SetActive(!go.activeSelf);
		}
	}


}
