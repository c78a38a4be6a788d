/*
 * Links a debug panel's edge controls to the neighbouring panels for left/right navigation.
 * SetupNavigation points each control listed as going left at the first selectable of the panel to
 * the left, and does the same for the right. A null neighbour clears that direction.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class DebugPanel : MonoBehaviour {
    public Selectable firstSelectableObj;
    private Selectable prevSelectedObj;

    public Selectable[] uiElementsGoingLeft;
    public Selectable[] uiElementsGoingRight;

    /// <summary>
    /// In the shown code this is only set in Awake, to firstSelectableObj.
    /// </summary>
    public Selectable PrevSelectedObj => prevSelectedObj;

    public void SetupNavigation(DebugPanel panelToLeft, DebugPanel panelToRight) {
        foreach (Selectable selectable in uiElementsGoingLeft) {
            // Navigation is a struct, so it is copied, edited and assigned back.
            Navigation nav = selectable.navigation;
            nav.selectOnLeft = panelToLeft == null ? null : panelToLeft.firstSelectableObj;
            selectable.navigation = nav;
        }

        foreach (Selectable selectable in uiElementsGoingRight) {
            Navigation nav = selectable.navigation;
            nav.selectOnRight = panelToRight == null ? null : panelToRight.firstSelectableObj;
            selectable.navigation = nav;
        }
    }


    void Awake() {
        prevSelectedObj = firstSelectableObj;
    }
}
