/*
 * Drives the tabbed settings menu. Start links each SettingsTab back to this controller, shows
 * only the first tab, drops tabs that do not apply to this build or platform, places the header
 * outline and subscribes to controller changes. Tab switches come from header clicks through
 * ChangeTab or from the player-0 tab buttons in Update. Each switch runs as a coroutine that hides
 * the old tab, shows the new one and blocks further input until the new tab stops animating. Input
 * is also blocked while the confirmation prompt is open, and button prompts switch artwork through
 * animator parameters.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using TMPro;

using Rewired;

public class SettingsMenuController : MonoBehaviour
{
    [Header("Settings component references")]
    [SerializeField] private List<SettingsTab> tabs = new List<SettingsTab>();
    [SerializeField] private SettingsHeaderOutline headerOutline = null;
    [SerializeField] private SettingsMenuConfirmation confirmationMenu = null;
    [SerializeField] private Animator animApplyButton;
    [SerializeField] private Animator animBackButton;
    [SerializeField] private Animator animDefaultsButton;
    public AudioSource AudioSource;
    public Image settingsBg;
    public AudioClip TabSwitchSound;

    [Header("Tab animations")]
    [SerializeField] private float tabSwitchSpeed = 0.2f;
    [SerializeField] private AnimationCurve tabSwitchAnimCurve;

    public float TabSwitchSpeed { get { return tabSwitchSpeed; } }
    public AnimationCurve TabSwitchAnimCurve { get { return tabSwitchAnimCurve; } }

    private const string REWIRED_TAB_LEFT = "TabLeft";
    private const string REWIRED_TAB_RIGHT = "TabRight";

    private const string ANIM_PARAM_IS_USING_GAMEPAD = "isUsingGamepad";

    private Rewired.Player player;
    private int currentTabIndex;

    private bool isAnimating;
    private bool isOnConfirmation;
    private bool isUsingGamepad = true;

    SettingsTooltip tooltip;

    /// <summary>
    /// Registered in Start as Rewired's last-active-controller callback; any non-joystick
    /// controller counts as not using a gamepad.
    /// </summary>
    public void OnActiveControllerChanged(Player player, Controller controller)
    {
        isUsingGamepad = controller.type == ControllerType.Joystick; // Uses an Xbox/PS4 controller
        ChangeInputMethod();
    }

    /// <summary>
    /// isOnConfirmation stays true until the prompt calls ConfirmationMenuHasDisappeared, and
    /// Update is paused until then.
    /// </summary>
    public void UiPressApplyResolution()
    {
        isOnConfirmation = true;
        confirmationMenu.PromptForResolutionChange();
    }

    /// <summary>
    /// Finds the first tab with that type; if none matches, the index stays 0 and the menu switches
    /// to the first tab.
    /// </summary>
    public void ChangeTab(SettingsTab.SettingsType tabType)
    {
        int destTabIndex = 0;
        for (int i = 0; i < tabs.Count; i++)
        {
            if (tabs[i].TabType == tabType)
            {
                destTabIndex = i;
                break;
            }
        }

        StartCoroutine(I_ChangeTab(destTabIndex));
    }

    /// <summary>
    /// Old and new tabs get the same direction so they slide the same way, and only the new tab's
    /// IsAnimating is awaited before input is unblocked.
    /// </summary>
    IEnumerator I_ChangeTab(int destTabIndex)
    {
        if (destTabIndex == currentTabIndex)
            yield break;

        AudioSource.PlayOneShot(TabSwitchSound);
        tooltip.Leave();

        isAnimating = true;
        // Going from index 2 to 1, for example, gives movingLeft true.
        bool movingLeft = destTabIndex < currentTabIndex;
        Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsChangeTab);
        tabs[currentTabIndex].HideTab(movingLeft);

        // currentTabIndex must be updated before ShowTab and the header lookup, which both index
        // with it.
        currentTabIndex = destTabIndex;
        tabs[currentTabIndex].ShowTab(movingLeft);

        headerOutline.SetDestination(tabs[currentTabIndex].GetHeaderPosition());
        while (tabs[currentTabIndex].IsAnimating)
        {
            yield return null;
        }

        isAnimating = false;
    }

    public void ConfirmationMenuHasDisappeared()
    {
        isOnConfirmation = false;
    }

    private void ChangeInputMethod()
    {
        // Each of the three button animators gets both a bool and a trigger, with the trigger name
        // "Joystick" or "Normal".
        animApplyButton.SetBool(ANIM_PARAM_IS_USING_GAMEPAD, isUsingGamepad);
        animBackButton.SetBool(ANIM_PARAM_IS_USING_GAMEPAD, isUsingGamepad);
        animDefaultsButton.SetBool(ANIM_PARAM_IS_USING_GAMEPAD, isUsingGamepad);

        if (isUsingGamepad)
        {
            animApplyButton.SetTrigger("Joystick");
            animBackButton.SetTrigger("Joystick");
            animDefaultsButton.SetTrigger("Joystick");
        }
        else
        {
            animApplyButton.SetTrigger("Normal");
            animBackButton.SetTrigger("Normal");
            animDefaultsButton.SetTrigger("Normal");
        }
    }

    public Button GetSettingsBackButton()
    {
        return animBackButton.GetComponent<Button>();
    }

    /// <summary>
    /// Runs as a coroutine so it can wait a frame before reading header positions.
    /// </summary>
    IEnumerator Start()
    {
        player = ReInput.players.GetPlayer(0);
        tooltip = FindObjectOfType<SettingsTooltip>();

        if (player != null)
        {
            Controller controller = player.controllers.GetLastActiveController();
            if (controller != null)
            {
                isUsingGamepad = controller.type == ControllerType.Joystick; // Uses an Xbox/PS4 controller
            }

            if (isUsingGamepad)
            {
                // Clears any pending "Normal" trigger so the gamepad prompts are not overridden at
                // start.
                animApplyButton.ResetTrigger("Normal");
                animBackButton.ResetTrigger("Normal");
                animDefaultsButton.ResetTrigger("Normal");
            }
        }

        // Each tab is told whether it is the visible one and gets the back reference its slide
        // animation reads timing and curve from.
        for (int i = 0; i < tabs.Count; i++)
        {
            SettingsTab tab = tabs[i];
            tab.SetStateImmediately(i == 0);
            tab.settingsMenuController = this;
        }
        // Runs backwards so RemoveAt does not shift tabs still to be visited. Video is removed
        // outside standalone builds and Debug outside debug builds.
        for (int i = tabs.Count - 1; i >= 0; i--)
        {
            SettingsTab tabElement = tabs[i];
            SettingsTab.SettingsType tabType = tabElement.TabType;
            switch (tabType)
            {
                case SettingsTab.SettingsType.Video:
                    if (!Dratavex.Common.IsStandalone())
                    {
                        RemoveTabOfIndex(i);
                    }
                    break;

                case SettingsTab.SettingsType.Debug:
                    if (!Mgr_Build.Instance.IsDebugBuild)
                        RemoveTabOfIndex(i);
                    break;
            }
        }
        // Destroy takes effect at the end of the frame, so the outline is placed after the removed
        // tabs are gone; tabs[0] must still exist.
        yield return null;
        headerOutline.SetDestinationImmediate(tabs[0].GetHeaderPosition());

        player.controllers.AddLastActiveControllerChangedDelegate(OnActiveControllerChanged);

        Scr_InputMaster.Instance.EnableMap("Settings", true);
    }

    private void Update()
    {
        // Tab and cancel input is ignored during a tab animation, while the prompt is open, or
        // before Rewired returns a player.
        if (isAnimating || isOnConfirmation || player == null)
            return;

        if (player.GetButtonDown("Cancel"))
        {
            Mgr_Settings.Instance.ExitSettingsMenu();
        }
        // Moves stop at the first and last tab, and left wins if both buttons go down together.
        if (player.GetButtonDown(REWIRED_TAB_LEFT) && 0 < currentTabIndex)
        {
            StartCoroutine(I_ChangeTab(currentTabIndex - 1));
        }
        else if (player.GetButtonDown(REWIRED_TAB_RIGHT) && tabs.Count - 1 > currentTabIndex)
        {
            StartCoroutine(I_ChangeTab(currentTabIndex + 1));
        }
    }

    /// <summary>
    /// Undoes the delegate and input-map changes made in Start.
    /// </summary>
    private void OnDestroy()
    {
        if (player != null)
        {
            player.controllers.RemoveLastActiveControllerChangedDelegate(OnActiveControllerChanged);
        }

        Scr_InputMaster.Instance.DisableMap("Settings", true);
    }

    /// <summary>
    /// DestroyTab removes the tab and its header button, and the list entry is dropped so the
    /// indices match the remaining tabs.
    /// </summary>
    void RemoveTabOfIndex(int i)
    {
        tabs[i].DestroyTab();
        tabs.RemoveAt(i);
    }
}
