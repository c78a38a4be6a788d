using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Rewired;
#if UNITY_EDITOR
using UnityEditor.SceneManagement;
#endif

public class SceneSelectRoulette : SettingsItem {
	[System.Serializable]
	public struct SceneSelectMapping {
		public string sceneNameHuman;
		public string sceneNameInternal;
		public Sprite sceneBg;
	}

	[SerializeField]
	private List<SceneSelectMapping> sceneInfo = new List<SceneSelectMapping>();

	[SerializeField]
	private UiRoulette roulette;
	[SerializeField]
	private Image settingsBgImage;

	[SerializeField]
	private SettingsTab settingsTab;

	[SerializeField]
	private bool isTitleScreen;

	[SerializeField]
	private bool isSettings;

	private Rewired.Player player;

	private bool didInitialExpand;

	private void OnTabArrive(SettingsTab tab) {
		if (tab == settingsTab) {
			UpdateBG();
		}
	}

	private void OnTabLeave(SettingsTab tab) {
		if (tab == settingsTab) {
			NullifyBG();
		}
	}

	private void OnRouletteChanged(UiRoulette roulette) {
		if (isTitleScreen == false) {
			UpdateBG();
		}
	}

	private void OnRouletteSelected(UiRoulette roulette) {
		string selectedRoulette = roulette.labelTexts[roulette.selectedRouletteOption];

		if (selectedRoulette == "Settings") {
			Mgr_Settings.Instance.EnterSettingsMenu(true);
		} else {
			foreach (SceneSelectMapping mapping in sceneInfo) {
				if (selectedRoulette == mapping.sceneNameHuman
						|| selectedRoulette == mapping.sceneNameInternal) {
						Mgr_Saves.WipeGameDataSaves();
						Mgr_LevelFlow.Instance.LoadScene(mapping.sceneNameInternal);
						return;
				}
			}

			Mgr_Saves.WipeGameDataSaves();
			SceneManager.LoadScene(selectedRoulette);
		}
	}

	private void OnSceneUnload(Scene scene) {
	}

	private void PopulateSceneList() {
		SO_StringList l = Resources.Load<SO_StringList>("Data/SceneNames");

		List<string> scenes = new List<string>();

		foreach (string file in l.list) {
			if (file.Contains("__SCENES/E1") || file.Contains("__SCENES/E2") || file.Contains("__SCENES/E3") || file.Contains("__SCENES/E4")
				|| file.Contains("__SCENES/E5") || file.Contains("__SCENES/E6") || file.Contains("__SCENES/E7") || file.Contains("__SCENES/E8")
			) {

				int lastDirectorySeperatorIndex = file.LastIndexOf('/');
				int lastDotIndex = file.LastIndexOf('.');

				string name = file.Substring(lastDirectorySeperatorIndex + 1, lastDotIndex - lastDirectorySeperatorIndex - 1);

				foreach (SceneSelectMapping mapping in sceneInfo) {
					if (mapping.sceneNameInternal == name) {
						name = mapping.sceneNameHuman;
						break;
					}
				}

				scenes.Add(name);
			}
		}

		if (isTitleScreen) {
			scenes.Add("211 Photoday Minigame");
			scenes.Add("104 Performance");
			scenes.Add("Evolving Choices Demo");
		} else if (isSettings) {
			scenes.Add("211 Photoday Minigame");
			scenes.Add("104 Performance");
			scenes.Add("Evolving Choices Demo");
			scenes.Add("Title Screen");
			roulette.labelTexts = scenes.ToArray();
		}

		roulette.active = true;
		roulette.focused = true;
		roulette.SetSelectedStyle();
	}

	private void UpdateBG() {
		string selectedRoulette = roulette.labelTexts[roulette.selectedRouletteOption];

		bool didMatch = false;

		foreach (SceneSelectMapping mapping in sceneInfo) {
			if (mapping.sceneNameHuman == selectedRoulette && mapping.sceneBg != null) {
				didMatch = true;
				settingsBgImage.sprite = mapping.sceneBg;
				settingsBgImage.color = new Color(1f, 1f, 1f, 0.2f);
			}
		}

		if (didMatch == false) {
			NullifyBG();
		}
	}

	private void NullifyBG() {
		settingsBgImage.sprite = null;
		settingsBgImage.color = Color.black;
	}

	private void Awake() {
		Initialise();
		PopulateSceneList();
	}

	private IEnumerator Start() {
		yield return null;

		didInitialExpand = true;
	}

	private void OnEnable() {
		roulette.onMove += OnRouletteChanged;
		roulette.onRouletteOptionSelect += OnRouletteSelected;
		SceneManager.sceneUnloaded += OnSceneUnload;

		if (settingsTab != null) {
			settingsTab.onTabArrive += OnTabArrive;
			settingsTab.onTabLeave += OnTabLeave;
		}
	}

	private void OnDisable() {
		roulette.onMove -= OnRouletteChanged;
		roulette.onRouletteOptionSelect -= OnRouletteSelected;
		SceneManager.sceneUnloaded -= OnSceneUnload;

		if (settingsTab != null) {
			settingsTab.onTabArrive -= OnTabArrive;
			settingsTab.onTabLeave -= OnTabLeave;
		}
	}
}
