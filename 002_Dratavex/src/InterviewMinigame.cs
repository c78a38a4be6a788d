/*
 * Shows a location panel, its name label and a minimap sprite, all chosen by index from a tag
 * string. On start it hides every location, shows the start one through UpdateMinimap, waits two
 * seconds and pauses; resuming finishes the minigame with -1.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class InterviewMinigame : Scr_MinigameControl
{
    public GameObject minimap;
    public GameObject[] locations;
    public Sprite[] maps;
    public string[] locationNameBarkKeys;
    public int startLoc;
    public int startMap;
    private GameObject currentLoc;
    public TextMeshProUGUI label;
    public TextMeshProUGUI labelShadow;
    private SpreadsheetDialogue spreadsheetDialogue;

    public override int NumEndings => 0;

    public override void ChooseRandomEnding() => FinishMinigame(Random.value > 0.5 ? 1 : 0);

    protected override void BeginGameplay() => StartCoroutine(nameof (StartMinigame));

    private IEnumerator StartMinigame()
    {
        // The SpreadsheetDialogue found here supplies the location names; UpdateMinimap looks it
        // up again if it is still null.
        this.spreadsheetDialogue = (SpreadsheetDialogue) FindObjectOfType(typeof (SpreadsheetDialogue));
        foreach (GameObject location in this.locations)
            location.SetActive(false);
        CallBark("17");
        this.UpdateMinimap($"updateMinimap_{this.startLoc}_{this.startMap}");
        // This is Unity's scaled-time WaitForSeconds, not the GameTime version.
        yield return new WaitForSeconds(2f);
        this.PauseMinigame();
    }

    /// <summary>
    /// The tag is split on '_': the second part picks the location and an optional third part picks
    /// the map sprite. For example, "updateMinimap_2_1" shows location 2 with map 1.
    /// </summary>
    public void UpdateMinimap(string tag)
    {
        if (this.spreadsheetDialogue == null)
            this.spreadsheetDialogue = (SpreadsheetDialogue) FindObjectOfType(typeof (SpreadsheetDialogue));
        string[] strArray = tag.Split('_');
        int index = System.Convert.ToInt32(strArray[1]);
        if (strArray.Length >= 3)
            this.minimap.GetComponent<Image>().sprite = this.maps[System.Convert.ToInt16(strArray[2])];
        // The map sprite is already applied above, so a tag that repeats the current location
        // still changes the map.
        if (this.currentLoc == this.locations[index])
            return;
        if (this.currentLoc != null)
            this.currentLoc.SetActive(false);
        this.currentLoc = this.locations[index];
        this.currentLoc.SetActive(true);
        string content = this.spreadsheetDialogue.GetContent(this.locationNameBarkKeys[index]);
        this.label.text = content;
        // The shadow label copies the text of the main label.
        this.labelShadow.text = this.label.text;
    }

    public override void ResumeMinigame() => this.FinishMinigame(-1);
}
