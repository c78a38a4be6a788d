/*
 * Records each played Ink clip with the story state from just before it, so play can jump back to
 * an earlier choice and the whole history can be saved and restored as text. historyIndex points
 * at the entry for the clip last played. AddClipToHistory advances the index, writing over entries
 * ahead of it after a rewind. JumpToLastChoice loads the nearest earlier choice entry and
 * continues from it. GetRewindHistoryAsString and ApplyRewindHistoryFromLoad write and read a
 * pipe-separated form built from RewindData.ToStringArray.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Rewired;

public class Scr_RewindSystem : MonoBehaviour
{
  /// <summary>
  /// access to the active instance of the rewind system
  /// </summary>
  private static Scr_RewindSystem activeInstance;
  public static Scr_RewindSystem ActiveInstance
  {
    get
    {
      // Reads the rewind system from the active Ink master on every access, so that master must
      // exist.
      activeInstance = InkMaster.ActiveInstance.RewindSystem;
      return activeInstance;
    }
  }


  /// <summary>
  /// A value of -1 means the history is empty.
  /// </summary>
  [SerializeField]
  private int historyIndex = -1;
  [SerializeField]
  private List<RewindData> rewindData = new List<RewindData>();



  /// <summary>
  /// the ink clip list associated with this story
  /// </summary>
  private InkClipList _clipList;
  private InkClipList clipList
  {
    get
    {
      if (_clipList == null)
      {
        _clipList = GetComponent<InkClipList>();
      }
      return _clipList;
    }
  }



  //=========================
  #region rewind settings
  // the multiplier for winding the timeline
  private float fullSpeed = 0.04f;
  private float halfSpeed = 0.08f;
  private float triggerThreshold = 0.7f;
  public static float JumpFactor;

  private enum Direction {forward, backward };
  #endregion
  //=========================
  public static float CurrentSpeed;
  public static float TriggerPress;
  private PlayableDirector targetTL;

  public static bool AtFarthestPoint;

  public static RewindData CachedChoiceEntry;



  // Use this for initialization
  void Start()
	{
    targetTL = GetComponent<PlayableDirector>();
    // set current speed
    CurrentSpeed = halfSpeed;


  }

  public void JumpToLastChoice()
  {
    // The entry at historyIndex is skipped, so a choice that was just reached jumps to the one
    // before it. With choices at entries 2 and 5 and historyIndex 5, play lands on entry 2.
    for (int i = historyIndex; i >= 0; i--)
    {
      if (rewindData[i].isChoice && historyIndex != i)
      {
        if (Mgr_DebugTools.ShowMiscDebug)
        {
          Debug.Log("jump back to " + rewindData[i].tag);

        }
        // Any choice still on screen is cleared before the older state is loaded.
        if (Mgr_PlayState.Instance.WaitingForChoice)
        {
          Mgr_PlayState.Instance.WaitingForChoice = false;
          InkMaster.ActiveInstance.ChoiceTarget.HideAllChoices();
        }

        // Set one below the target, so the next AddClipToHistory advances to i and writes that
        // entry again.
        historyIndex = i - 1;

        Debug.Log("historyindex set back to " + historyIndex + "from JUMP TO LAST CHOICE");

        InkMaster.ActiveInstance.LoadSaves(rewindData[i].saveData.inkJson);
        InkMaster.ActiveInstance.Continue();

        break;
      }
    }

  }


  #region persistence
  public void AddClipToHistory(InkClipData clip, string state)
  {
    // Each clip played is the next entry, holding the story state from before its line so that
    // loading it and continuing shows the line again. Past a rewind, entries are written over.
    RewindData data = new RewindData();
    data.tag = clip.xTag;
    data.isChoice = clip.ChoicePoint;
    data.saveData = new GameplaySaveData();
    data.saveData.inkJson = state;
    data.saveData.dialogueType = Mgr_PlayState.Instance.DialogueType.ToString();
    data.saveData.speechEffect = Helper_Ink.SpeechEffectDict[InkMaster.ActiveInstance.CurrentSpeechEffect];
    if (InkMaster.ActiveInstance.phoneContact != null) data.saveData.phoneTarget = InkMaster.ActiveInstance.phoneContact.contactName;

    historyIndex++;
    // After a rewind, later entries stay in the list. With 6 entries and historyIndex moving to 3,
    // entry 3 is replaced and AtFarthestPoint is false.
    if (historyIndex < rewindData.Count) rewindData[historyIndex] = data;
    else rewindData.Add(data);
    AtFarthestPoint = historyIndex == rewindData.Count - 1;
  }

  /// <summary>
  /// get all of our clip history in a string format
  /// </summary>
  /// <returns>formatted string, managable</returns>
  public string GetRewindHistoryAsString()
  {
    string saveString = "";

    // The format is the index, then "||" before each entry, with the entry's fields joined by "|".
    // For example: 0||tag|False|json|type| | | |effect|-1.
    saveString = historyIndex.ToString();
    foreach (RewindData data in rewindData)
    {
      string dataLine = "|";

      string[] dataArray = data.ToStringArray();

      for (int i = 0; i < dataArray.Length; i++)
      {
        dataLine = dataLine + "|" + dataArray[i];
      }

      saveString += dataLine;
    }

    return saveString;

  }

  public void ApplyRewindHistoryFromLoad(string clipHistoryString)
  {
    // Reads back the format GetRewindHistoryAsString writes.
    rewindData = new List<RewindData>();
    historyIndex = -1;
    // A null or empty string leaves an empty history with index -1.
    if (string.IsNullOrEmpty(clipHistoryString)) return;

    // Splitting on "||" leaves the index in the first piece and one entry in each piece after it;
    // each entry is then split on "|" into the nine fields, in the order ToStringArray writes
    // them.
    string[] entries = clipHistoryString.Split(new string[] { "||" }, StringSplitOptions.None);
    historyIndex = int.Parse(entries[0]);
    for (int i = 1; i < entries.Length; i++)
    {
      string[] fields = entries[i].Split('|');
      RewindData data = new RewindData();
      data.tag = fields[0];
      data.isChoice = bool.Parse(fields[1]);
      data.saveData = new GameplaySaveData();
      data.saveData.inkJson = fields[2];
      data.saveData.dialogueType = fields[3];
      // The three optional fields are saved as a single space, and Trim turns them back into empty
      // strings.
      data.saveData.phoneTarget = fields[4].Trim();
      data.saveData.phoneData = fields[5].Trim();
      data.saveData.socialMediaData = fields[6].Trim();
      data.saveData.speechEffect = fields[7];
      data.chosenChoice = int.Parse(fields[8]);
      rewindData.Add(data);
    }
    AtFarthestPoint = historyIndex == rewindData.Count - 1;
  }
  #endregion
  //=========================

  public static void RecordChoice(int choice)
  {
    // The choice point is the entry just played.
    Scr_RewindSystem rSys = ActiveInstance;
    // Records the picked option on the entry just played; the choice is ignored while the history
    // is empty.
    if (rSys.historyIndex >= 0) rSys.rewindData[rSys.historyIndex].chosenChoice = choice;
  }
}


[Serializable]
public class RewindData
{
  [SerializeField]
  public string tag;
  public bool isChoice;
  public GameplaySaveData saveData;
  /// <summary>
  /// -1 means no choice has been recorded for this entry.
  /// </summary>
  public int chosenChoice = -1;
  public string[] ToStringArray()
  {
    List<string> saveData = new List<string>();

    saveData.Add(tag);
    saveData.Add(isChoice.ToString());
    saveData.Add(this.saveData.inkJson);
    saveData.Add(this.saveData.dialogueType);

    // An empty or null optional field is written as a single space, so every entry keeps its field
    // count when saved.
    if (this.saveData.phoneTarget != "" && this.saveData.phoneTarget != null)
    {
      saveData.Add(this.saveData.phoneTarget);
    }
    else
    {
      saveData.Add(" ");
    }

    if (this.saveData.phoneData != null && this.saveData.phoneData.Trim() != "")
    {
      saveData.Add(this.saveData.phoneData);
    }
    else
    {
      saveData.Add(" ");
    }

    if (this.saveData.socialMediaData != null && this.saveData.socialMediaData.Trim() != "")
    {
      saveData.Add(this.saveData.socialMediaData);
    }
    else
    {
      saveData.Add(" ");
    }

    saveData.Add(this.saveData.speechEffect);
    saveData.Add(chosenChoice.ToString());

    return saveData.ToArray();
  }

}


[ExecuteInEditMode]
public class Scr_Story : MonoBehaviour
{


}
