using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Rewired;
using Rewired.ControllerExtensions;
using static Helper_Ink;
using TMPro;
using Dratavex;


/// <summary>
/// Pause menu controller: fades the pause UI and background in or out, slides between tab pages on
/// shoulder input, and hands control back to the play state once the close fade ends.
/// </summary>
public class PausePanelCtrl : MonoBehaviour
{

    public CanvasGroup MainPausePanel;
    public GameObject IconRow; // the little tabs at the top
    public TextMeshProUGUI tabNameField;
    public GameObject SelectLegend;
    public GameObject ScrollLegend;
    public PauseTabIcon[] tabIcons;
    /// <summary>
    /// Indexed in parallel with tabIcons, tabScrollModes and tabNames, so all four must have at
    /// least as many entries as tabIcons or indexing throws.
    /// </summary>
    public CanvasGroup[] tabPanels;
    public bool[] tabScrollModes; //if a tab is a "scroll" menu, the "page up" "page down" popup appears
    /// <summary>
    /// Only four names, so a fifth tab icon would throw when it is selected.
    /// </summary>
    private string[] tabNames = new string[] {"Relationships and flashbacks", "Social", "Photos", "History"};

    private int currentTabIndex;
    private float lastTabChangeDirection;
    private SimpleTweenPaused tabChangeTween = new SimpleTweenPaused(.1f); // slide from i to i+-1

    private const float tabChangeTweenDist = -50f; // how far to slide each card
    /// <summary>
    /// Resting position of the icon row; Update adds up to 45 units of upward offset on top of it
    /// as the UI fades in.
    /// </summary>
    private Vector3 tabOrigin = new Vector3(-1580, 904, 0f); // position of the tab row while it doesn't appear

    private SimpleTweenPaused pauseBackgroundFadeTween = new SimpleTweenPaused(0.25f);
    /// <summary>
    /// A sixth of a second, so the UI finishes fading before the 0.25 second background fade and
    /// stays idle until the background is done.
    /// </summary>
    private SimpleTweenPaused pauseUiFadeTween = new SimpleTweenPaused((float)1/6);

    private CanvasGroup leavingTab, arrivingTab;
    private Player player; //  Rewired player to check inputs for: Paging left or right and closing

    
    public bool pausing;
    
    
    
    public SO_OneShotGamepadFeedback tabHaptic, pauseBeginHaptic, pauseEndHaptic; // haptics for changing tabs, opening the pause, and closing the pause
    
    /// <summary>
    /// While set, both CancelClicked and Hide run it first; CancelClicked then skips closing the
    /// menu.
    /// </summary>
    public Action CancelInterceptor; // when quesitoning, steal cancel

    public void Start()
    {
        player = ReInput.players.GetPlayer (0); //initialize controller input

        // arrivingTab must be set before the first Toggle(true), which activates it and Update
        // writes its alpha.
        arrivingTab = tabPanels[0]; //start on the first tab
        tabIcons[0].ToggleSelectedVisuals(); //set first tab to selected
        tabNameField.text = tabNames[0];
        ScrollLegend.SetActive(tabScrollModes[0]);
        SelectLegend.SetActive(!tabScrollModes[0]);
        
    }

    private void Update()
    {
        // The open or close fade takes priority over tab changes and input, so no tab switch or
        // unpause can start mid-fade.
        if (pauseBackgroundFadeTween.active) // while we're fading in or out
        {
            SceneMaster.Instance.pauseBackgroundFader.fadeFrac =
                pauseBackgroundFadeTween.getFrac(!pausing); //fade in or out the background

            // Counts down to 0 when closing, because getFrac is given !pausing.
            var uiFadeInFrac = pauseUiFadeTween.getFrac(!pausing);
            arrivingTab.alpha = uiFadeInFrac;
            MainPausePanel.alpha = uiFadeInFrac;

            // Curve exponent 2 eases the icon row; at full fade it sits 45 units above tabOrigin.
            IconRow.transform.localPosition =
                tabOrigin + new Vector3(0, 45f*Dratavex.Math.curve(uiFadeInFrac, 2f), 0); //move tab icons along as active

            // Checked after this frame's writes, so the final zero-alpha frame is applied before
            // anything is deactivated.
            if (!pauseBackgroundFadeTween.active && !pausing) // if we're done with the close animation
            {
                MainPausePanel.gameObject.SetActive(false); //set this to inactive after we're done with it
                arrivingTab.gameObject.SetActive(false);
                
                SceneMaster.Instance.pauseBackgroundFader.gameObject.SetActive(false);
                
                LayerEffectRenderer.refreshActiveShots();

                // Runs once, on the frame the close tween stops, since later frames fail the outer
                // active check.
                Mgr_PlayState.Instance.CallUnPause(); // resume playstate
            }
        }
        else if(tabChangeTween.active) //if we're sliding down tabs
        {
            float tweenY = tabChangeTween.getFrac(false);
            // Leaving and arriving offsets sum to 1, so the two cards move in step while crossing.
            var xShiftLeave = Dratavex.Math.curve(tweenY, .25f, false);//ease-in quad for sliding out
            var xShiftArrive = 1f-xShiftLeave; ; // reversed for sliding in
            
            // Direction +1 moves the old card to -50 and brings the new one in from +50; direction
            // -1 mirrors this.
            var returnFloat = tabChangeTweenDist * xShiftLeave * lastTabChangeDirection; //how much should each tab be moved
            leavingTab.transform.localPosition = new Vector3(returnFloat, 0f, 0f);
            returnFloat = tabChangeTweenDist * xShiftArrive * lastTabChangeDirection * -1f;
            arrivingTab.transform.localPosition = new Vector3(returnFloat, 0f, 0f);

            leavingTab.alpha = 1f - tweenY;
            arrivingTab.alpha = tweenY;


            if (!tabChangeTween.active) // once the change is done
            {
                leavingTab.gameObject.SetActive(false); // gone away
            }
        }
        else // default - paused, not changing panels
        {
            // Input is only read when no fade or slide is running, and the index bounds keep the
            // tab from wrapping or going out of range.
            if (player.GetButtonDown(RewiredConsts.Action.MenuUI_TabLeft) && currentTabIndex > 0) // if they press left or right during a stable tab
            { 
                refreshOpenTabs(-1);  // switch left
            }
            else if (player.GetButtonDown(RewiredConsts.Action.MenuUI_TabRight) && currentTabIndex < tabIcons.Length-1)
            {
                refreshOpenTabs(1);  // switch right
            }
            else if (player.GetButtonDown("Unpause")) //if they press the unpause button
            {
                Hide();
            }
        }
    }


    public void refreshTabNotificationDots(){
        
        // Needs a NotifStatusReporter on every tab panel, or GetComponent returns null and this
        // throws.
        for(int i =0; i< tabIcons.Length; i++){
            var thisTab = tabIcons[i];
            var thisStatus = tabPanels[i].GetComponent<NotifStatusReporter>();
            thisTab.myNotifDot.SetActive(thisStatus.GetNotifStatus());
        }
        
    }

    private void refreshOpenTabs(int newDirection) //switch between tabs
    {
        // Must be read before currentTabIndex changes.
        leavingTab = tabPanels[currentTabIndex]; //mark old tab

        tabIcons[currentTabIndex].ToggleSelectedVisuals(false); //deselect old tab
        currentTabIndex += newDirection;
        arrivingTab = tabPanels[currentTabIndex]; //mark new tab
        tabIcons[currentTabIndex].ToggleSelectedVisuals(true); //select new tab
        tabNameField.text = tabNames[currentTabIndex];

        lastTabChangeDirection = newDirection; //this is used to set the slide direction during animation
        tabChangeTween.startIn(0f); // start animation
        arrivingTab.gameObject.SetActive(true);
        // Zeroed now so the new card doesn't show at full alpha for a frame before Update starts
        // the crossfade.
        arrivingTab.alpha = 0f;
        
        ScrollLegend.SetActive(tabScrollModes[currentTabIndex]);
        SelectLegend.SetActive(!tabScrollModes[currentTabIndex]);

        
        // Maps tab index to -1..1; with 4 tabs, tab 0 gives -1, tab 1 -0.33, tab 3 +1. Divides by
        // zero with a single tab.
        var returnFloat = (float)currentTabIndex / (tabIcons.Length-1); // how much haptic feedback should be based on what tab it is
        Scr_GamepadManager.Instance.PlayGamepadFeedback(tabHaptic, (returnFloat - .5f) * 2f, 1f, 1f); // play heavily or lightly compared to last tab depending on left or right
    }
    
    

    public void CancelClicked()
    {
        if (CancelInterceptor != null)
        {
            CancelInterceptor();
        }
        else Hide();
    }
    
    
    private void Hide()
    {
        // Because Hide also runs the interceptor, closing from the Unpause button still gives it
        // its turn before the menu goes.
        if (CancelInterceptor != null)
        {
            CancelInterceptor();
        }
        Toggle(false);
    }
    
    
    public void Show()
    {
        Toggle(true);
        refreshTabNotificationDots();
    }
    
    public void Toggle(bool show)
    {
        pausing = show; //specify if this is opening or closing movement
        // Both tweens restart from zero and getFrac direction comes from pausing, so calling this
        // mid-fade restarts the fade from its far end.
        pauseBackgroundFadeTween.startIn(0f);
        pauseUiFadeTween.startIn(0f);
        
        SceneMaster.Instance.DialogueCanvasGroup.alpha = show ? 0f : 1f; // hide dialogue if we're opening pause menu, show otherwise
        Mgr_Phone.Instance.PhoneCanvasGroup.alpha = show ? 0f : 1f;
        Scr_GamepadManager.Instance.PlayGamepadFeedback(show ? pauseBeginHaptic : pauseEndHaptic); //distinct haptic emphasis for opening and closing the pause menu
        
        if (show)
        {
            // Only activated when opening; deactivation waits for Update after the close fade.
            MainPausePanel.gameObject.SetActive(true); //needs to be active while we're fading in
            MainPausePanel.alpha = 0f;
            arrivingTab.gameObject.SetActive(true);
            arrivingTab.alpha = 0f;
            
            SceneMaster.Instance.pauseBackgroundFader.gameObject.SetActive(true); //needs to be active while we're fading in
            LayerEffectRenderer.refreshActiveShots();
        }
    }
    
    
}
