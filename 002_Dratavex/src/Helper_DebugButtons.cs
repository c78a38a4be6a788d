/*
 * Debug overlay controls: shows or hides the debug boxes and timer, wipes saves on request, and
 * toggles from Ctrl+Shift+D.
 */
using System.Collections.Generic;
using UnityEngine;
using Rewired;

public class Helper_DebugButtons : MonoBehaviour
{
    public GameObject debugBoxes;
    public GameObject TimerText;

    private Rewired.Player rewiredPlayer;

    /// <summary>
    /// Maps switched off by the overlay, so that closing it restores exactly those; the list is
    /// cleared each time the overlay opens.
    /// </summary>
    private List<ControllerMap> playerMaps = new List<ControllerMap>();
    /// <summary>
    /// Opening disables every enabled Rewired map of player 0 and remembers each one; closing
    /// re-enables only those. The Debug category is then switched on when opening and off when
    /// closing. Because that step comes after the loop, the Debug maps stay usable while the
    /// overlay is up.
    /// </summary>
    public void ToggleAllDebugBoxes()
    {
        if (debugBoxes == null){
            Debug.LogError("debugBoxes are null", this.transform);
            return;
        } 
        if (rewiredPlayer == null) rewiredPlayer = ReInput.players.GetPlayer(0);

        var isActive = debugBoxes.activeInHierarchy;
        if (isActive)
        {
            debugBoxes.SetActive(false);
            TimerText.SetActive(false);
            foreach (var maps in playerMaps) {
                maps.enabled = true;
            }
        }   
        else
        {
            debugBoxes.SetActive(true);
            TimerText.SetActive(true);

            playerMaps.Clear();
            var playerMapList = rewiredPlayer.controllers.maps.GetAllMaps();
            foreach (var maps in playerMapList) {
                if (maps.enabled){
                    maps.enabled = false;
                    playerMaps.Add(maps);
                }   
            }
        }
        rewiredPlayer.controllers.maps.SetMapsEnabled(!isActive, "Debug");
    }

    /// <summary>
    /// Shows the box and hides its button, or the reverse, so only one of the pair is visible.
    /// </summary>
    public void ToggleDebugBox(GameObject box, GameObject button)
    {
        if (box.activeInHierarchy)
        {
            button.SetActive(true);
            box.SetActive(false);
        }       
        else
        {
            box.SetActive(true);
            button.SetActive(false);
        }
    }

    public void DeleteGameDataButton() {
        Mgr_Saves.WipeGameDataSaves();
    }

    public void DeleteSettingsButton() {
        Mgr_Saves.WipeSettingsSaves();
    }

    public void Awake() {
        // The component removes itself from an object with this name.
        if (gameObject.name == "IOSOrientation") {
            Destroy(this);
        }
    }

    // This is ctrl + shift + d for debug
    private void Update()
    {

        // Only the left Ctrl and left Shift keys count.
        if (Input.GetKeyDown(KeyCode.D) && Input.GetKey(KeyCode.LeftControl) && Input.GetKey(KeyCode.LeftShift)) {
            ToggleAllDebugBoxes();
        }
    }
}
