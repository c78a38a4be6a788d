/*
 * Builds a scrollable dialogue history from Mgr_Progression's previous-episode and current-episode
 * lists. Each time the panel is enabled, it adds only lines it has not shown before. It adds a
 * header before each non-empty section once. It also flags the next Update to reset the scroll
 * bounds and jump to the end. Initialise runs only on the first enable and clears any existing
 * children first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class HistoryPanel : NotifStatusReporter {
    /// <summary>
    /// Tracks lines already turned into UI, compared with List.Contains equality, so repeated
    /// populates do not duplicate entries.
    /// </summary>
    private List<Mgr_Progression.HistoryLine> AlreadyAdded;
    public Transform MessageContainer;
    public GameObject LinePrefab;
    public GameObject ChoicePrefab;
    public GameObject DelineatorPrefab;
    private bool init;
    private bool previousInstantiated;
    private bool currentInstantiated;
    /// <summary>
    /// Set by PopulateHistoryPanel and consumed once by Update.
    /// </summary>
    private bool freshUpdate;

    private const float visibleArea = 1600;
    public TouchpadAndJoystickScroller myScroller;

    public void OnEnable() {
        if (!init) {
            Initialise();
        }

        PopulateHistoryPanel();
        // update the scroller based on the new contents of the panel
    }

    public void Initialise() {
        WipeHistoryPanel();
        AlreadyAdded = new List<Mgr_Progression.HistoryLine>();
        currentInstantiated = false;
        previousInstantiated = false;
        init = true;
    }

    public void PopulateHistoryPanel() {


        // Headers are added only when their list has entries. The section flags keep each header
        // from being added again.
        if (Mgr_Progression.previousEpHistory.Count > 0) {
            if (!previousInstantiated) {
                AddDelineator("Previously on SELRAVEX");
                previousInstantiated = true;
            }
            foreach (Mgr_Progression.HistoryLine line in Mgr_Progression.previousEpHistory) {
                ProcessHistoryLine(line);
            }
        }

        if (Mgr_Progression.currentEpHistory.Count > 0) {
            if (!currentInstantiated) {
                AddDelineator("Current Scene");
                currentInstantiated = true;
            }
            foreach (Mgr_Progression.HistoryLine line in Mgr_Progression.currentEpHistory) {
                ProcessHistoryLine(line);
            }
        }

        freshUpdate = true;

    }

    void ProcessHistoryLine(Mgr_Progression.HistoryLine line) {
        // Checking before adding makes each line appear once, even across several enables.
        if (AlreadyAdded.Contains(line)) {
            return;
        } else {
            AlreadyAdded.Add(line);
        }

        GameObject newLine = null;
        if (line.ChoiceResponse) {
            newLine = Instantiate(ChoicePrefab);
            newLine.transform.SetParent(MessageContainer, false);
            Transform bubb = newLine.transform.Find("Bubble");

            TextMeshProUGUI txt = bubb.Find("Label").GetComponent<TextMeshProUGUI>();
            txt.text = line.Content;

            // The bubble has a fixed height of 150, and its width is the text width plus 270.
            // Example: 400 gives 670.
            bubb.GetComponent<RectTransform>().sizeDelta = new Vector2(txt.preferredWidth+270, 150);

            return;
        }

        newLine = Instantiate(LinePrefab);
        newLine.transform.SetParent(MessageContainer, false);

        TextMeshProUGUI speaker = newLine.transform.Find("Bubble/Label").GetComponent<TextMeshProUGUI>();
        speaker.text = line.Speaker;
        TextMeshProUGUI content = newLine.transform.Find("Content").GetComponent<TextMeshProUGUI>();
        content.text = line.Content;

        LayoutElement le = newLine.GetComponent<LayoutElement>();
        // Example: a content height of 60 keeps the minimum of 150, while 200 gives 220.
        le.minHeight = Mathf.Max(150, content.preferredHeight + 20);
        
        // The phone icon stays visible only for phone lines.
        if (!line.Phone) {
            newLine.transform.Find("PhoneIcon").gameObject.SetActive(false);
        }
    }

    void AddDelineator(string message) {
        GameObject newdel = Instantiate(DelineatorPrefab);
        newdel.transform.SetParent(MessageContainer, false);

        RectTransform lineL = newdel.transform.Find("lineL").GetComponent<RectTransform>();

        TextMeshProUGUI label = newdel.transform.Find("Label").GetComponent<TextMeshProUGUI>();
        label.text = message;

        // The left rule is 1800 minus the label width minus 30. Example: a 400-wide label gives
        // 1370.
        lineL.sizeDelta = new Vector2(1800-label.preferredWidth-10-20, 6);
    }

    /// <summary>
    /// Wipes only the UI children. AlreadyAdded and the header flags keep their values unless
    /// Initialise runs.
    /// </summary>
    public void WipeHistoryPanel() {
        foreach (Transform child in MessageContainer.transform) {
            Destroy(child.gameObject);
        }
    }

    void Update() {
        if (freshUpdate) {
            freshUpdate = false;

            // HACK ALERT!!!
            float maxScroll = ((MessageContainer.GetComponent<VerticalLayoutGroup>().minHeight) - 800);
            float minScroll = 800;

            myScroller.DefineBounds(minScroll, maxScroll);


            myScroller.JumpScrollPoint(maxScroll);
            Scr_GamepadManager.ClearTriggerHaptics();
        }
    }


}
