/*
 * Keeps static progression state across scenes: per-episode affinity totals and shifts for a fixed
 * list of characters, the dialogue history for the current and previous episode, and the social
 * media posts read from a spreadsheet. Awake fills in affinity data, history lists and posts
 * unless another instance is already registered. History is saved as a single string: "##" ends
 * each line and '#' separates its four fields. Post tags such as "Post12" are reduced to their ID
 * before lookup. A post can also spawn a phone overlay, localised when a language is set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;
using static LocalisationManager;
using static Mgr_Settings;


public class Mgr_Progression : MonoBehaviour {
    #region Singleton + Init

    private static Mgr_Progression instance;
    public static Mgr_Progression Instance {
        get {
            // Found lazily with FindObjectOfType the first time it is read.
            if (instance == null) {
                instance = FindObjectOfType<Mgr_Progression>();
            }

            return instance;
        }
    }

    public static int CurrentEpNumber = 0;
    public static string CurrentScene = null;
    public static int NoOfEpisodes = 9;
    private static int NullInt = 9999;


    public void Awake () {

        // Make sure there's only one instance of the Progression singleton
        if ( Instance != null && Instance != this ) {
            return;
        }

        InitialiseAffinityData();
        InitialiseHistory();
        InitialiseSocialMedia();
    }

    #endregion



    #region Affinity Tracking
    /// <summary>
    /// AffinityScores is sized from this array in a later static initializer, so this declaration
    /// must stay above it.
    /// </summary>
    public static string[] AffinityTargets = new string[] { "Trish", "Naomi", "PrettyBow", "Reed", "Naser", "Rosa", "Stella", "Sage" };

    public static CharacterAffinityScore[] AffinityScores = new CharacterAffinityScore[AffinityTargets.Length];



    public class CharacterAffinityScore {
        public string Name;
        /// <summary>
        /// Array length is read from NoOfEpisodes when each score object is constructed.
        /// </summary>
        public int[] TotalPerEp = new int[NoOfEpisodes];
        public int[] ShiftPerEp = new int[NoOfEpisodes];

        public void RandomScoresForTesting() {
            for (int i = 0; i < TotalPerEp.Length; i++) {
                // Random.Range with ints excludes the maximum, so each shift is -1, 0, 1 or 2.
                // Every total slot starts at 0, so each episode's total ends up equal to its own
                // shift.
                ShiftPerEp[i] = Random.Range(-1, 3);
                TotalPerEp[i] += ShiftPerEp[i];
            }
        }
    }

    public static void InitialiseAffinityData() {
        for (int i = 0; i < AffinityTargets.Length; i++) {
            AffinityScores[i] = new CharacterAffinityScore();
            AffinityScores[i].Name = AffinityTargets[i];
            AffinityScores[i].RandomScoresForTesting();
        }

    }

    public static int GetPointsForCharAtEp(string name, int ep) {
        var charIndex = System.Array.IndexOf(AffinityTargets, name);
        // Episodes are 1-based: episode 1 reads index 0. The name must be in AffinityTargets,
        // since IndexOf returns -1 otherwise.
        return AffinityScores[charIndex].TotalPerEp[ep-1];
    }

    public static int GetShiftForCharAtEp(string name, int ep) {
        var charIndex = System.Array.IndexOf(AffinityTargets, name);
        return AffinityScores[charIndex].ShiftPerEp[ep-1];
    }

    public static int SetAffinityFor(string name, int ep, int points) {
        var charIndex = System.Array.IndexOf(AffinityTargets, name);
        AffinityScores[charIndex].TotalPerEp[ep-1] = points;

        if (ep == 1) {
            AffinityScores[charIndex].ShiftPerEp[ep-1] = points;
        }
        else {
            // The shift is the change from the previous episode's total. For example, a total of 4
            // in episode 2 and points 6 in episode 3 give a shift of 2.
            AffinityScores[charIndex].ShiftPerEp[ep-1] = points - AffinityScores[charIndex].TotalPerEp[ep - 2];
        }

        return AffinityScores[charIndex].ShiftPerEp[ep-1]; // returns the *shift*, not the current total
    }

    #endregion


    #region History

    public static List<HistoryLine> previousEpHistory;
    public static List<HistoryLine> currentEpHistory;

    public class HistoryLine {
        public string Speaker;
        public string Content;
        public bool Phone;
        public bool ChoiceResponse;

        public HistoryLine(string content, string speaker="Fang", bool phone=false, bool choice = false) {
            Content = content;
            Speaker = speaker;
            Phone = phone;
            ChoiceResponse = choice;
        }

    }

    public void InitialiseHistory() {
        if (currentEpHistory == null) currentEpHistory = new List<HistoryLine>();
        if (previousEpHistory == null) previousEpHistory = new List<HistoryLine>();
    }

    public void LoadNewScene() {
        // The finished episode's list becomes the previous history and a fresh list starts;
        // anything older is dropped.
        previousEpHistory = currentEpHistory;
        currentEpHistory =  new List<HistoryLine>();
    }

    public void AddHistoryLine(HistoryLine hl) {
        currentEpHistory.Add(hl);
    }

    private static string interlineDelineator = "##";
    private static char intralineDelineator = '#';

    public static string PackHistory(bool previous = false) {
        List<HistoryLine> history = currentEpHistory;
        if (previous) history = previousEpHistory;
        string historyPack = null; 

        foreach (HistoryLine hl in history) {
            // One line packs as speaker, content, phone flag and choice flag, for example
            // "Fang#Hi#0#1##". Content or a speaker containing '#' would shift the fields when
            // unpacked.
            string tmpHLString = $"{hl.Speaker}{intralineDelineator}{hl.Content}{intralineDelineator}{(hl.Phone?"1":"0")}{intralineDelineator}{(hl.ChoiceResponse?"1":"0")}{interlineDelineator}";
            historyPack += tmpHLString; 
        }
        
        Debug.Log("Packing history: " + (historyPack ?? "null!"));
        // Returns null when the history is empty, since nothing is appended to the null start
        // value.
        return historyPack;
    }

    public static void UnpackHistory(string pack, bool previous = false) {
        
        // An empty pack leaves the existing history unchanged instead of clearing it.
        if (string.IsNullOrEmpty(pack)) return;
        
        List<HistoryLine> history = new List<HistoryLine>();
        string[] historyLinesArray = pack.Split(new string[]{interlineDelineator}, System.StringSplitOptions.None);
        
        foreach ( var line in historyLinesArray) {
            // Splitting on "##" leaves an empty entry after the final terminator, which is skipped
            // here.
            if (string.IsNullOrEmpty(line)) continue;
            // The constructor's defaults are overwritten by the four unpacked fields. A line with
            // fewer than four fields would throw.
            HistoryLine hl = new HistoryLine(null);
            var lineProperties = line.Split(intralineDelineator);
            hl.Speaker = lineProperties[0];
            hl.Content = lineProperties[1];
            hl.Phone = (lineProperties[2] == "1");
            hl.ChoiceResponse = (lineProperties[3] == "1");
            
            history.Add(hl);
        }


        if (previous) {
            previousEpHistory = history;
        }
        else {
            currentEpHistory = history;
        }
    }
    #endregion


    #region Socialmedia

    public TextAsset SocialMediaSheet;
    public static Dictionary<string, List<SocialMediaPost.Data>> AllAvailablePosts;
    [HideInInspector]
    public static List<string> AlreadySeenPosts;


    public void InitialiseSocialMedia() {
        AlreadySeenPosts = new List<string>();
        ReadSocialmediaSpreadsheet();
    }

    public void ReadSocialmediaSpreadsheet() {
        AllAvailablePosts = new Dictionary<string, List<SocialMediaPost.Data>>();
        var textLines = Regex.Split(SocialMediaSheet.text, "\r\n|\r|\n");
        foreach (var line in textLines) {
            if (line.Trim() == "") {
                continue;
            }
            var d = SocialMediaPost.Data.ParseString(line);
            // Rows sharing an ID are grouped into one list, in sheet order.
            if (!AllAvailablePosts.ContainsKey(d.ID)) {
                AllAvailablePosts.Add(d.ID, new List<SocialMediaPost.Data>());
            }
            AllAvailablePosts[d.ID].Add(d);
        }
    }

    public static List<SocialMediaPost.Data> RetrieveSocialMediaMessages(string tag) {
        if (AllAvailablePosts == null) {
            Instance.ReadSocialmediaSpreadsheet();
        }

        string ID = tag;
        // Tags containing "post" in any case are cut to the text after it, so "Post12" gives "12".
        // Other tags are used as the ID unchanged.
        if (tag.ToLower().Contains("post")) {
            ID = Regex.Split(tag, "post", RegexOptions.IgnoreCase)[1];
        }

        if (!AllAvailablePosts.ContainsKey(ID)) {
            Debug.LogError("No socialmedia post ID of " + ID + " found");
            // Unknown IDs log an error and return null, so callers must handle null.
            return null;
        }

        return AllAvailablePosts[ID];
    }

    /// showAsOverlayBubble is true if this spawns an overlay
    public static void ReachSocialmediaPoint(string tag, bool showAsOverlayBubble = false) {

        string ID = tag;
        if (tag.ToLower().Contains("post")) {
            ID = Regex.Split(tag, "post", RegexOptions.IgnoreCase)[1];
        }

        if (!AllAvailablePosts.ContainsKey(ID)) {
            Debug.LogError("No socialmedia post ID of " + ID + " found");
            return;
        }

        if (showAsOverlayBubble) {
            if (AllAvailablePosts[ID].Count > 0) {
                // With no language set, the overlay uses the first post's raw sheet fields.
                if (Mgr_Settings.Language == LocalisationManager.Language.Unknown) {
                    Mgr_Phone.Instance.SpawnInterstitialOverlay(AllAvailablePosts[ID][0].DisplayName, AllAvailablePosts[ID][0].Handle, AllAvailablePosts[ID][0].Message, AllAvailablePosts[ID][0].Replies, AllAvailablePosts[ID][0].Retweets, AllAvailablePosts[ID][0].Likes);      
                } else {
                    // The MISC translation of ID plus "0" holds the name and handle. The name is
                    // the text before the first '@', and the handle runs from that '@' on, so
                    // "Name@handle" gives "Name" and "@handle". The message comes from the SM
                    // table.
                    var str = LocalisationManager.TranslateDialogue(ID + "0", "MISC");

                    Mgr_Phone.Instance.SpawnInterstitialOverlay(str.Split('@')[0], str.Substring(str.IndexOf('@')), TranslateDialogue(ID + "0", "SM"), AllAvailablePosts[ID][0].Replies, AllAvailablePosts[ID][0].Retweets, AllAvailablePosts[ID][0].Likes);
              }
                
            }
            else {
                Debug.LogError("no overlay messaged available to show from id " + ID);
                return;
            }
        }

        // The overlay can show again, but the ID is recorded for the pause menu only once.
        if (AlreadySeenPosts.Contains(ID)) {
            return;
        }

        AlreadySeenPosts.Add(ID);
        if (Application.isEditor) PrettyPrint.pprint("Socialmedia posts " + ID + " added to pause menu", "Collectables", "#a991e8");
    }
    #endregion

}
