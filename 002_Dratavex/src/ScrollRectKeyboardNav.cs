using Rewired;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// Keeps the selected child of a ScrollRect's content inside the visible area when the selection
/// moves by keyboard or gamepad.
/// </summary>
public class ScrollRectKeyboardNav : MonoBehaviour
{
    private RectTransform scrollRectTransform;
    private RectTransform contentPanel;
    private RectTransform selectedRectTransform;
    private GameObject lastSelected;

    private Player player;
    // Start is called before the first frame update
    void Start()
    {
        scrollRectTransform = GetComponent<RectTransform>();
        contentPanel = GetComponent<ScrollRect>().content;

        player = ReInput.players.GetPlayer(0);
    }

    // Update is called once per frame
    void Update()
    {
        // Get selected UI element from event system
        GameObject selected = EventSystem.current.currentSelectedGameObject;

        // If no UI element is selected, return & if the selected UI element is not a child of the list panel, return
        if (selected == null)
        {
            return;
        }

        // Only direct children of the content panel are handled; deeper descendants are ignored.
        if (selected.transform.parent != contentPanel.transform)
        {
            return;
        }

        // If selected element is the same as last frame, return
        if (selected == lastSelected)
        {
            // lastSelected is only updated after a scroll check runs, so early returns leave it
            // unchanged.
            return;
        }

        // Mouse controls shouldn't move list around
        if ((player == null) || (player.controllers.GetLastActiveController()?.type == ControllerType.Mouse))
        {
            // Skipping here also leaves lastSelected stale, so switching from mouse back to a pad
            // rechecks the current selection.
            return;
        }

        // At this point we should have a selected element and it has changed since last frame
        // Get transform.
        selectedRectTransform = selected.GetComponent<RectTransform>();

        // The distance between the top of the element and the top of the scroll list
        float elementTopGap = Mathf.Abs(selectedRectTransform.anchoredPosition.y) + selectedRectTransform.rect.height;

        // The distance between the top of the list panel and the top of the scroll rect
        float topOfScrollList = contentPanel.anchoredPosition.y;

        // The distance between the bottom of the scroll rect and the top of the list panel
        float bottomOfScrollList = contentPanel.anchoredPosition.y + scrollRectTransform.rect.height;

        // if bottom edge of selected element is outside the scroll list
        if (elementTopGap > bottomOfScrollList)
        {
            // Scrolls so the element's bottom edge meets the viewport bottom, e.g. element at -400
            // with height 50 in a 300-high view gives content y = 150.
            float adjustment = elementTopGap - scrollRectTransform.rect.height;

            contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, adjustment);
        }
        // If top of the selected element is above the top of the scroll list
        else if (Mathf.Abs(selectedRectTransform.anchoredPosition.y) < topOfScrollList)
        {
            // adjust the scroll rect to be the distance between its transform and the selected element's ts
            contentPanel.anchoredPosition = new Vector2(contentPanel.anchoredPosition.x, Mathf.Abs(selectedRectTransform.anchoredPosition.y));
        }

        // Recorded only after scrolling so the same selection is not processed again on later
        // frames.
        lastSelected = selected;
    }
}
