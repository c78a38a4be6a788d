/*
 * Keeps track of which photos and flashbacks the player has collected and which of them are still
 * unviewed. It also records the splash backgrounds that have been shown. Awake sets up a
 * singleton, reads the photo spreadsheet into AllCollectablePhotos, and builds a lookup from each
 * character to the affinity values that unlock a flashback. Collection methods append an
 * identifier once and switch on an icon held by SceneMaster. The collected and unviewed lists are
 * saved as comma-joined strings through the static Pack methods and restored through the Unpack
 * methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Text.RegularExpressions;


public class Mgr_Collectables : MonoBehaviour {
    public static Mgr_Collectables Instance;

    public TextAsset photoSpreadsheet;

    [SerializeField]
    public List<string> CollectedPhotos  = new List<string>();
    [SerializeField]
    public List<string> UnviewedPhotos = new List<string>();
    [SerializeField]
    public List<CollectablePhoto> AllCollectablePhotos = new List<CollectablePhoto>();

    [SerializeField]
    public List<string> CollectedFlashbacks = new List<string>();
    [SerializeField]
    public List<string> UnviewedFlashbacks = new List<string>();
    [SerializeField]
    public List<SO_Flashback> AllCollectableFlashbacks = new List<SO_Flashback>();

    private Dictionary<string, List<int>> flashbackDirectory;

    private Sprite currentSplashBackground;
    [HideInInspector]
    public static List<Sprite> CollectedSplashBackgrounds;

    public void Awake() {
        if (Instance != null && Instance != this) {
            // Destroy(this) removes only this component, so the first instance stays the
            // singleton.
            Destroy(this);
            return;
        }

        Instance = this;
        this.GetPhotoDataFromSpreadsheet();   ///? Sets up photo spreadsheet (from inspector)
        this.CreateFlashbackDirectory();
    } /// Awake


    public void Start() {
    }


    public static void Reset() {
        // Clears only the collected and unviewed lists; the data read from the spreadsheet and the
        // flashback assets stay.
        Instance.CollectedPhotos.Clear();
        Instance.UnviewedPhotos.Clear();
        Instance.CollectedFlashbacks.Clear();
        Instance.UnviewedFlashbacks.Clear();
    }


    #region supplementary pics for kissing scene

    public void CreateFlashbackDirectory() {
        flashbackDirectory = new Dictionary<string, List<int>>();
        foreach (string affinityCharacter in Affinity.affinityCharacters) {
            // Every character starts with an empty list, so characters without flashbacks can
            // still be looked up.
            flashbackDirectory.Add(affinityCharacter, new List<int>());
        }

        foreach (var flashback in AllCollectableFlashbacks) {
            if (flashback == null) continue;
            // Each flashback's Character must be one of Affinity.affinityCharacters, otherwise the
            // indexer throws.
            flashbackDirectory[flashback.Character].Add(flashback.AffinityPoints);
        }
    }

    public void CheckForFlashback(string character, int newAffinity, int oldAffinity) {
        // Checks every value above the old affinity up to and including the new one. For example,
        // old 2 and new 5 check 3, 4 and 5, so skipped thresholds are not missed.
        for (int checkAffinity = oldAffinity + 1; checkAffinity <= newAffinity; checkAffinity++) {
            if (flashbackDirectory[character].Contains(checkAffinity)) {
                // The key is the character name followed by the threshold, for example character
                // "X" at 3 gives "X3".
                string flashback = $"{character}{checkAffinity}";

                if (!CollectedFlashbacks.Contains(flashback)) {
                    CollectedFlashbacks.Add(flashback);
                    PrettyPrint.pprint("Collected flashback for " + flashback, "Collectables", "#a991e8");
                    Instance.UnviewedFlashbacks.Add(flashback);
                    SceneMaster.Instance.FlashbackIcon.SetActive(true);
                } else {
                    PrettyPrint.pprint("Have already collected flashback " + flashback, "Collectables", "#a991e8");
                }
            }

        }

    }

    #endregion

    #region Supplementary pics for story

    /// <summary>
    /// Read the photo spreadsheet, and save the data into AllCollectablePhotos
    /// </summary>
    public void GetPhotoDataFromSpreadsheet() {
        if (photoSpreadsheet == null) return;

        // Splits on any common line ending, so files saved on any platform read line by line.
        var textLines = Regex.Split(photoSpreadsheet.text, "\r\n|\r|\n");
        foreach (var line in textLines) {
            if (line.Trim() == "") {
                continue;
            }
            // Splits into at most three parts, so any further commas stay inside the third column.
            // "a,b,c,d" gives "a", "b" and "c,d", and the second column is not used.
            var cols = line.Split(new char[] { ',' }, 3);
            if (cols.Length < 3) {
                Debug.LogError("Issue reading photos spreadsheet at line " + line);
                continue;
            }
            // Rows are appended, so calling this again adds duplicate entries.
            AllCollectablePhotos.Add(CollectablePhoto.Create(cols[0], cols[2]));
        }
    }

    public static void CollectPhoto(string tag) {
        // Takes the text after the first case-insensitive "photo", so "Photo12" gives "12". The
        // tag must contain "photo", or index 1 does not exist.
        var Identifier = Regex.Split(tag, "photo", RegexOptions.IgnoreCase)[1];

        if (!Instance.CollectedPhotos.Contains(Identifier)) {
            Instance.CollectedPhotos.Add(Identifier);
            PrettyPrint.pprint("Collected photo " + Identifier, "Collectables", "#a991e8");

            Instance.UnviewedPhotos.Add(Identifier);
            SceneMaster.Instance.PhotoIcon.SetActive(true);

        } else {
            PrettyPrint.pprint("Have already collected photo " + Identifier, "Collectables", "#a991e8");
        }
    }

    #endregion

    #region Splash backgrounds

    public Sprite CurrentSplashBackground {
        get {
            return currentSplashBackground;
        }
        set {
            currentSplashBackground = value;

            // Each sprite is added only once; reassigning a sprite that was already collected only
            // changes the current value.
            if (!CollectedSplashBackgrounds.Contains(value)) {
                CollectedSplashBackgrounds.Add(value);
            }
        }
    }

    #endregion

    public static string PackPhotoUnviewedSavedata() {
        return PackCommaData(Instance.UnviewedPhotos);
    }

    public static string PackPhotoCollectedSavedata() {
        return PackCommaData(Instance.CollectedPhotos);
    }

    public static string PackFlashbackUnviewedSavedata() {
        return PackCommaData(Instance.UnviewedFlashbacks);
    }

    public static string PackFlashbackCollectedSavedata() {
        return PackCommaData(Instance.CollectedFlashbacks);
    }

    private static string PackCommaData(List<string> CollectedData) {

        // An empty list packs to null rather than an empty string. UnpackCommaData turns null back
        // into an empty list.
        string dataToStore = null;
        foreach (string photo in CollectedData) {
            if (dataToStore == null) {
                dataToStore = photo;
            } else {
                // Identifiers are joined with commas, so an identifier that contains a comma would
                // split into two when unpacked.
                dataToStore = dataToStore + "," + photo;
            }
        }

        return dataToStore;
    }

    public static void UnpackPhotoUnviewedData(string data) {
        // Unpacking replaces the list instead of merging it, so data collected earlier in this
        // session is discarded.
        Instance.UnviewedPhotos = UnpackCommaData(data);
    }

    public static void UnpackPhotoCollectedData(string data) {
        Instance.CollectedPhotos = UnpackCommaData(data);
    }

    public static void UnpackFlashbackUnviewedData(string data) {
        Instance.UnviewedFlashbacks = UnpackCommaData(data);
    }

    public static void UnpackFlashbackCollectedData(string data) {
        Instance.CollectedFlashbacks = UnpackCommaData(data);
    }

    private static List<string> UnpackCommaData(string data) {
        // Null or empty input gives an empty list.
        if (string.IsNullOrEmpty(data)) return new List<string>();
        string[] dataArray = data.Split(',');
        List<string> processedData = new List<string>();

        foreach (string d in dataArray) {
            processedData.Add(d);
        }

        return processedData;
    }

}
