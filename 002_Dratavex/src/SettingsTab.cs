/*
 * One page of the settings menu plus its header button. The controller switches pages through
 * ShowTab and HideTab. These start a coroutine that slides the page 50 units sideways while fading
 * its CanvasGroup, then settles it with SetStateImmediately, and IsAnimating tells the controller
 * when the slide is over. Arrival and leaving are announced through onTabArrive and onTabLeave,
 * and a visible page selects its first settings item for navigation. settingsMenuController must
 * be assigned before any animation, since the timing and curve come from it.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

public class SettingsTab : MonoBehaviour
{
    public enum SettingsType
    {
        Unknown = 0,
        General = 10,
        Audio = 20,
        Video = 30,
        Controls = 40,
        Accessibility = 50,

        SceneSelect = 100,

        Debug = 999
    }

    [SerializeField] SettingsType tabType;

    [Header("Tab references")]
    [SerializeField] private Button tabTitleButton = default;
    [SerializeField] private List<SettingsItem> settingsItems = default;

    [HideInInspector] public SettingsMenuController settingsMenuController;

    public System.Action<SettingsTab> onTabArrive;
    public System.Action<SettingsTab> onTabLeave;

    CanvasGroup canvasGroup;

    public SettingsType TabType => tabType;

    const string ANIM_PARAM_SELECTED = "Selected";
    const string ANIM_PARAM_NORMAL = "Normal";
    const string ANIM_PARAM_IS_ON_TAB = "isOnTab";

    Vector3 defaultPos;
    public bool IsAnimating { get; private set; }

    public void UiPressHeaderButton()
    {
        // Goes through the controller so the switch, sound and header outline are handled in one
        // place.
        settingsMenuController.ChangeTab(TabType);
    }

    public void DestroyTab()
    {
        // The header button lives outside this object, so it is destroyed separately.
        Destroy(tabTitleButton.gameObject);
        Destroy(gameObject);
    }

    public void ShowTab(bool movingLeft)
    {
        StartCoroutine(I_AnimateTab(true, movingLeft));
        // The UiElement flags change at once, before the slide finishes.
        foreach (UiElement element in transform.GetComponentsInChildren<UiElement>())
        {
            element.active = true;
        }
    }
    public void HideTab(bool movingLeft)
    {
        StartCoroutine(I_AnimateTab(false, movingLeft));
        foreach (UiElement element in transform.GetComponentsInChildren<UiElement>())
        {
            element.active = false;
        }
    }

    public Vector3 GetHeaderPosition()
    {
        return tabTitleButton.transform.position;
    }

    /// <summary>
    /// Sets the final look without animation and needs canvasGroup from Start. A visible tab with
    /// at least one item selects that first item's SelectableObject.
    /// </summary>
    public void SetStateImmediately(bool visible)
    {
        canvasGroup.alpha = (visible) ? 1f : 0f;
        canvasGroup.blocksRaycasts = visible;
        canvasGroup.interactable = visible;
        tabTitleButton.animator.SetBool(ANIM_PARAM_IS_ON_TAB, visible);


        if (visible)
        {
            onTabArrive?.Invoke(this);
            if (settingsItems != null && settingsItems.Count >= 1)
            {
                EventSystem.current.SetSelectedGameObject(settingsItems[0].SelectableObject);
            }
        }
    }

    IEnumerator I_AnimateTab(bool appearing, bool movingLeft)
    {
        IsAnimating = true;
        // Selection is cleared while appearing, so nothing is chosen until SetStateImmediately
        // picks the first item at the end.
        if (appearing)
            EventSystem.current.SetSelectedGameObject(null);
        else
            onTabLeave?.Invoke(this);

        tabTitleButton.animator.SetBool(ANIM_PARAM_IS_ON_TAB, appearing);
        float distance = 50f;
        float totalTime = settingsMenuController.TabSwitchSpeed;
        AnimationCurve animCurve = settingsMenuController.TabSwitchAnimCurve;
        canvasGroup.interactable = false;

        // Where are we starting from, and where are we ending?
        if (appearing)
            transform.position += ((movingLeft) ? 1f : -1f) * distance * Vector3.left;
        // An appearing tab is first moved 50 units to the side it enters from. With movingLeft and
        // a defaultPos x of 0, it starts at x -50 and slides to 0, while the leaving tab slides
        // from 0 to x +50.
        Vector3 fromPos = transform.position;

        Vector3 toPos = defaultPos;
        if (!appearing)
            toPos = defaultPos + (((movingLeft) ? 1f : -1f) * distance * Vector3.right);

        float startTime = Time.time;
        float dt = 0f;
        // Alpha follows the linear fraction while position follows the curve; with TabSwitchSpeed
        // 0.2, an appearing tab has alpha 0.5 after 0.1 s.
        while (dt < totalTime)
        {
            dt = Time.time - startTime;
            float dtn = dt / totalTime;
            canvasGroup.alpha = (appearing) ? dtn : 1f - dtn;
            float evaluation = animCurve.Evaluate(dtn);
            transform.position = fromPos + (evaluation * (toPos - fromPos));
            yield return null;
        }
        if (appearing)
            onTabArrive?.Invoke(this);
        // The final state is applied directly and the position is reset to defaultPos, so a
        // leaving tab ends hidden at its rest position.
        SetStateImmediately(appearing);
        transform.position = defaultPos;
        IsAnimating = false;
    }

    /// <summary>
    /// Every item's anchored y is captured before any removal, so the survivors can be moved up
    /// into the first slots and close any gaps.
    /// </summary>
    private void RemoveUnnecessarySettings()
    {
        // Gets the vertical positions of all settings items before they're removed, to retain the default positions.
        List<float> vertSlots = new List<float>();
        foreach (SettingsItem item in settingsItems)
        {
            vertSlots.Add(item.gameObject.GetComponent<RectTransform>().anchoredPosition.y);
        }

        // RemoveSettings function does the actual removing as well as updating vertical positions and navigation.
        void RemoveSettings()
        {
            // Item i takes the i-th saved y. With slots 0, -40 and -80 and the middle item
            // removed, the last item moves from -80 to -40.
            for (int i = 0; i < settingsItems.Count; i++)
            {
                // Updates the vertical position of the current settings item
                Vector2 newPos = settingsItems[i].gameObject.GetComponent<RectTransform>().anchoredPosition;
                newPos.y = vertSlots[i];
                settingsItems[i].gameObject.GetComponent<RectTransform>().anchoredPosition = newPos;

                // Updates the navigtion of the current settings item
                Navigation currentNav = settingsItems[i].SelectableObject.GetComponent<Selectable>().navigation;

                // if at the top of Settings Items, nothing should be selected above the current settings item
                if (i == 0)
                {
                    currentNav.selectOnUp = null;
                }
                else
                {
                    currentNav.selectOnUp = settingsItems[i - 1].SelectableObject.GetComponent<Selectable>();
                }

                // if at the bottom of Settings Items, nothing should be selected below the current settings item
                if (i == settingsItems.Count - 1)
                {
                    currentNav.selectOnDown = null;
                }
                else
                {
                    currentNav.selectOnDown = settingsItems[i + 1].SelectableObject.GetComponent<Selectable>();
                }
                // Navigation is a struct, so the edited copy must be assigned back to take effect.
                settingsItems[i].SelectableObject.GetComponent<Selectable>().navigation = currentNav;
            }
        }
        bool removedSettings = false;
        // Walks backwards so RemoveAt keeps unvisited indices valid; each removed item is
        // destroyed and dropped from settingsItems.
        for (int i = settingsItems.Count - 1; i >= 0; i--)
        {
            if ((TabType == SettingsType.Accessibility && i != 0 && Random.value > 0.5f) || (TabType == SettingsType.Audio && settingsItems[i].GetComponent<SettingsItemSlider>() != null))
            {
                Destroy(settingsItems[i].gameObject);
                settingsItems.RemoveAt(i);
                removedSettings = true;
            }
        }

        if (removedSettings)
            RemoveSettings();
    }

    private void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
        // defaultPos is the rest position every slide returns to, so the tab must be in place when
        // Start runs.
        defaultPos = transform.position;
    }
}
