/*
 * Shows and hides the debug objects, either on Ctrl/Command+Shift+D or through an external call.
 * Opening remembers the current UI selection, focuses the debug menu and disables every enabled
 * controller map of Rewired player 0. Closing re-enables those maps and restores the selection.
 * Update also toggles console logging on the frame time logger when the DebugProfile action is
 * pressed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using Rewired;

public class DebugMenuToggle : MonoBehaviour {
	public GameObject[] debugGameobjects;

	/// <summary>
	/// This is the menu that receives focus when showing a debug menu. It should contain Selectable Components.
	/// </summary>
	[SerializeField]
	private GameObject mainMenuSelectableObj;

	/// <summary>
	/// These are the maps disabled on opening. Only these are re-enabled on closing, so maps that
	/// were already off stay off.
	/// </summary>
	private List<ControllerMap> playerMaps = new List<ControllerMap>();

	private Rewired.Player rewiredPlayer;
	/// <summary>
	/// Player 0 is looked up on first use and cached after that.
	/// </summary>
	private Rewired.Player getRewiredPlayer() {
		if (rewiredPlayer == null) {
			rewiredPlayer = ReInput.players.GetPlayer(0);
		}

		return rewiredPlayer;
	}

	private GameObject prevSelectedGob;

	public FrameTimeLogger frameTimeLogger;

	public void ToggleAllDebugBoxes() {
		if (debugGameobjects.Length == 0) {
			Debug.LogError("debugGameobjects is empty", transform);
			return;
		}

		// The first object's state stands for the whole set.
		bool currentState = debugGameobjects[0].activeInHierarchy;

		if (currentState == true) {
			foreach (GameObject gob in debugGameobjects) {
				gob.SetActive(false);
			}

			foreach (ControllerMap map in playerMaps) {
				map.enabled = true;
			}
			EventSystem.current.SetSelectedGameObject(prevSelectedGob);
		} else {
			prevSelectedGob = EventSystem.current.currentSelectedGameObject;
			EventSystem.current.SetSelectedGameObject(mainMenuSelectableObj);

			foreach (GameObject gob in debugGameobjects) {
				gob.SetActive(true);
			}

			playerMaps.Clear();

			foreach (ControllerMap map in getRewiredPlayer().controllers.maps.GetAllMaps()) {
				if (map.enabled == true) {
					map.enabled = false;
					playerMaps.Add(map);
				}
			}
		}

		// This runs after the branch above, so on opening it turns the "Debug" maps back on after
		// they were disabled with everything else. On closing it turns them off again.
		getRewiredPlayer().controllers.maps.SetMapsEnabled(!currentState, "Debug");
	}

	public void Awake() {
		// On an object with this name, the component removes itself.
		if (this.name == "IOSOrientation") {
			Destroy(this);
		}
	}

	private void Update() {
		bool holdCtrl = Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand);
		bool holdShift = Input.GetKey(KeyCode.LeftShift);
		bool pressDebug = Input.GetKeyDown(KeyCode.D);

		if (holdCtrl && holdShift && pressDebug) {
			ToggleAllDebugBoxes();
		}

		// Handle the toggling of the console logging with the Rewired DebugProfile action
		if (getRewiredPlayer().GetButtonDown("DebugProfile")) {
			frameTimeLogger.DoLogToConsole = !frameTimeLogger.DoLogToConsole;
			Debug.Log("frameTimeLogger console print " + (frameTimeLogger.DoLogToConsole ? "ENABLED" : "DISABLED"));
		}
	}


}
