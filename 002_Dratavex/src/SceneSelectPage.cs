/*
 * A scene list page built on ElementListPage. InitializePage rebuilds one SettingsItemButton per
 * sceneInfo entry before running the base setup. Choosing an entry updates the settings background
 * and records that scene's internal name as visited.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SceneSelectPage : ElementListPage
{
    [Divider("SceneSelectPage")]

    [Header("Data")]
    [SerializeField] public List<SceneSelectMapping> sceneInfo;
    [System.Serializable]
    public struct SceneSelectMapping
    {
        public string sceneNameHuman;
        public string sceneNameInternal;
        public Sprite sceneBg;
    }

    [Header("References")]
    [SerializeField] public GameObject sceneButtonPrefab;
    [SerializeField] public Transform buttonParent;
    [SerializeField] public Image settingsBgImage;

    [SerializeField] public bool isTitleScreen;
    [SerializeField] public bool isSettings;

    public Rewired.Player player;

    public bool didInitialExpand = false;

    public List<SettingsItemButton> buttons;

    public override void InitializePage(){
        // Destroy all old buttons 
        foreach(SettingsItemButton button in buttons){
            // Destroy takes effect at the end of the frame, so the list is cleared at once to keep
            // the old buttons out of the rebuilt list.
            Destroy(button.gameObject);
        }
        buttons.Clear();

        // Instantiate all buttons
        PopulateSceneList();

        // Get all new buttons to white
        foreach(SettingsItemButton button in buttons){
            button.WhitenButton();
        }

        base.InitializePage();
    }

    public override void OnSelectionChanged(int previousIndex, int currentIndex)
    {
    }

    public void OnRouletteSelected(){
        UpdateBG();
        
        // _selectionIndex comes from ElementListPage and must be a valid index into both sceneInfo
        // and buttons, which are built in the same order.
        CreditsManager.visited.Add(sceneInfo[_selectionIndex].sceneNameInternal);
        
        buttons[_selectionIndex].UpdateVisited();
    }

    public void PopulateSceneList(){
        for (int i = 0; i < sceneInfo.Count; ++i){
            var map = Instantiate(sceneButtonPrefab, buttonParent).GetComponent<SettingsItemButton>();
            map.sceneIndex = i;
            map.sceneMapping = sceneInfo[i];
            buttons.Add(map);
        }

        // Runs before base.InitializePage, so the background follows whatever _selectionIndex
        // holds at that point.
        UpdateBG();
    }

    public void UpdateBG(){
        if(isSettings){
            settingsBgImage.sprite = sceneInfo[_selectionIndex].sceneBg;
        }
    }

    public void NullifyBG(){
        if(isSettings){
            settingsBgImage.sprite = null;
        }
        
    }
}
