using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using TMPro;
using Ink.Runtime;
using System.Text;
using System;
using UnityEngine.Localization.Settings;
using System.Linq;
using System.Globalization;
#if UNITY_PS4
using UnityEngine.PS4;
#endif

/// <summary>
/// The master manager for all save and load processes (server queries, file read/writes, etc.).
/// </summary>
public class Mgr_Saves : MonoBehaviour
{
    #region VARIABLES: INSTANCE, SAVE MANAGERS
    // Public Z instance...
    private static Mgr_Saves s_instance;
	public static Mgr_Saves Instance 
	{
        get 
		{ 
            if (s_instance == null)
			{ 
                s_instance = FindObjectOfType<Mgr_Saves>();
                gamePath = Application.dataPath;

                if (s_instance == null)
				{
                    Debug.LogError("No instance of Mgr_Saves in the scene! This should never be the case; consult with an oracle.");
                }
            }
            return s_instance;
        }
    }

    // Public Z save managers...
    public static GameplaySaveData saveData;

    public static string SettingsString;

    // Path to the game's data folder
    private static string gamePath;

    // Static constants
	public const string FILE_NAME_GAME_DATA = "Game";
	public const string FILE_NAME_SETTINGS = "Settings";
	private const string SAVES_DIR = "/saves";
	private const string GAME_SAVE_PATH = SAVES_DIR + "/data.txt";
	private const string SETTINGS_SAVE_PATH = SAVES_DIR + "/settings.txt";

    #endregion

    #region VARIABLES: STATES
    // Public Z state trackers...
    public enum LoadStates { NotInitialised, Loading, LoadDone };
    public static LoadStates LoadState = LoadStates.NotInitialised;
    #endregion

    #region VARIABLES: EVENTS
    public static Dratavex.Notify GameDataSavedToDisk, SettingsSavedToDisk, GameDataLoadedFromDisk, SettingsLoadedFromDisk;
    #endregion


    #region GENERIC UNITY METHODS: AWAKE, START, UPDATE
    // Awake is called when the script instance is being loaded
    void Awake()
    {
        if (s_instance == null)
            s_instance = this;

        if (s_instance == this)
            DontDestroyOnLoad(gameObject.transform.parent);
        else
            Destroy(gameObject);
    }

    // Start is called before the first frame update
    void Start()
    {
        LoadState = LoadStates.NotInitialised;
        gamePath = Application.dataPath;

        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log("LOAD STATE NOT INITIALIZED"); }

        StartCoroutine(LoadAllOnGameStart());
    }

    // Update is called once per frame
    void Update()
    {
    }
    #endregion

    #region WRITE ALL DATA
    public static void SaveGameplay()
    {
        InkMaster inkMaster = InkMaster.ActiveInstance;
        saveData = new GameplaySaveData();

        // Story position and dialogue state
        saveData.sceneName = inkMaster.gameObject.scene.name;
        saveData.speaker = inkMaster.CurrentSpeaker;
        saveData.inkJson = inkMaster.InkStory.state.ToJson();
        saveData.speechEffect = Helper_Ink.SpeechEffectDict[inkMaster.CurrentSpeechEffect];
        saveData.dialogueType = Mgr_PlayState.Instance.DialogueType.ToString();
        saveData.phoneTarget = inkMaster.phoneContact != null ? inkMaster.phoneContact.contactName : null;
        saveData.phoneData = Mgr_Phone.PhoneSystem.GetPhoneDataForSaves();
        saveData.clipHistory = Scr_RewindSystem.ActiveInstance.GetRewindHistoryAsString();

        // Collectables and history
        saveData.collectedPhotos = Mgr_Collectables.PackPhotoCollectedSavedata();
        saveData.unviewedPhotos = Mgr_Collectables.PackPhotoUnviewedSavedata();
        saveData.collectedFlashbacks = Mgr_Collectables.PackFlashbackCollectedSavedata();
        saveData.unviewedFlashbacks = Mgr_Collectables.PackFlashbackUnviewedSavedata();
        saveData.previousSceneHistory = Mgr_Progression.PackHistory(true);
        saveData.currentSceneHistory = Mgr_Progression.PackHistory(false);
        saveData.globalVariables = PackGlobalVariables();
        // Taken from the running story, so there is nothing to apply back to it.
        saveData.loadedIn = true;

        Instance.StartCoroutine(Instance.SaveGameplayBuild()); // Write gameplay data to disk
    }

    /// <summary>
    /// Packages the in-memory settings data and writes it to the settings save file in the game's data folder.
    /// </summary>
    public static void SaveSettings()
    {
        SettingsString = PackageSettingsIntoString(); // Package in-memory settings data into a string        
        Instance.StartCoroutine(Instance.SaveSettingsBuild()); // Write settings data to disk

    }

    /// <summary>
    /// Writes the built-up gameplay data out to disk.
    /// </summary>
    IEnumerator SaveGameplayBuild()
    {
        yield return StartCoroutine(PC_WriteGameplayExternal()); // Write gameplay data to file in appropriate directory

        // Call gameplay save done notification
        GameDataSavedToDisk?.Invoke();
    }

    /// <summary>
    /// Writes the built-up settings data out to disk.
    /// </summary>
    IEnumerator SaveSettingsBuild()
    {
        yield return StartCoroutine(PC_WriteSettingsExternal()); // Write settings data to file in appropriate directory

        // Call settings save done notification
        SettingsSavedToDisk?.Invoke();
    }
    #endregion

    #region LOAD ALL DATA
    IEnumerator LoadAllOnGameStart()
    {
        LoadState = LoadStates.Loading;

        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log("LOAD STATE LOADING"); }
        yield return StartCoroutine(LoadGameplayData());
        yield return StartCoroutine(LoadSettingsData());

        LoadState = LoadStates.LoadDone;
        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log("LOAD STATE LOAD DONE"); }
    }

    /// <summary>
    /// Loads settings data from OS-specific data management systems & applies it to game memory.
    /// </summary>
    IEnumerator LoadSettingsData()
    {
        yield return StartCoroutine(PC_LoadSettingsExternal()); // Attempt to load settings data from disk

        // Call settings load done notification
        SettingsLoadedFromDisk?.Invoke();
    }

    /// <summary>
    /// Loads game save data from OS-specific data management systems & applies it to game memory.
    /// </summary>
    IEnumerator LoadGameplayData()
    {
        yield return StartCoroutine(PC_LoadGameplayExternal()); // Attempt to load gameplay data from disk

        // Call gameplay load done notification
        GameDataLoadedFromDisk?.Invoke();
    }
    #endregion

    #region RECEIVE LOADED SAVE DATA + APPLY TO SYSTEMS
    /// <summary>
    /// Receives loaded settings data as a string & applies it to game systems.
    /// </summary>
    /// <param name="settingsString">CSV string of settings data.</param>
    static public void ReceiveSettingsData(string settingsString)
    {
        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log(settingsString); }

        // Update string version of settings data in persistent memory
        SettingsString = settingsString;

        string[] dataToPackages = UnpackString(settingsString);
        if (dataToPackages.Length <= 1)
            return;

        Mgr_Settings.Language = LocalisationManager.StringToLanguage(dataToPackages[0]);
        Mgr_Settings.SlowDialogueMode = ToBool(dataToPackages[1]);
        Mgr_Settings.AdditionalDialogueWaitTime = float.Parse(dataToPackages[2], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.Autoplay = ToBool(dataToPackages[3]);
        Mgr_Settings.GridLines = ToBool(dataToPackages[4]);
        Mgr_Settings.PlayVO = ToBool(dataToPackages[5]);
        Mgr_Settings.FrameRate = int.Parse(dataToPackages[6]);
        Mgr_Settings.ToggleVsync = ToBool(dataToPackages[7]);
        Mgr_Settings.ToggleFullscreen = ToBool(dataToPackages[8]);
        Mgr_Settings.MasterVolume = float.Parse(dataToPackages[9], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.SFXVolume = float.Parse(dataToPackages[10], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.MusicVolume = float.Parse(dataToPackages[11], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.VOVolume = float.Parse(dataToPackages[12], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.GenerousTimer = ToBool(dataToPackages[13]);
        Mgr_Settings.GenerousTimerFactor = float.Parse(dataToPackages[14], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.JoystickSensitivity = float.Parse(dataToPackages[15], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.ResistanceStrength = float.Parse(dataToPackages[16], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.Antialiasing = int.Parse(dataToPackages[17]);
        Mgr_Settings.Resolution = dataToPackages[18];
        Mgr_Settings.ToggleHaptics = ToBool(dataToPackages[19]);
        Mgr_Settings.FontSizeChange = int.Parse(dataToPackages[20]);
        Mgr_Settings.UIScale = float.Parse(dataToPackages[21], CultureInfo.InvariantCulture.NumberFormat);
        Mgr_Settings.TimeScale = float.Parse(dataToPackages[22], CultureInfo.InvariantCulture.NumberFormat);

        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log("settings data has been pulled out and pushed into settings manager, UI may not yet reflect it though"); }
    }

    /// <summary>
    /// Receives loaded gameplay data as a JSON string & applies it to game systems.
    /// </summary>
    /// <param name="jsonDataString">JSON string of gameplay data.</param>
    static public void ReceiveGameplayData(string jsonDataString)
    {
        if (Mgr_DebugTools.ShowSaveDebug) 
        {  
            Debug.Log("RECEIVE GAMEPLAY DATA START"); 
            Debug.Log("READ DATA: " + jsonDataString); 
        }

        if (string.IsNullOrEmpty(jsonDataString))
        {
            Debug.LogError("builtDataString is " + ((jsonDataString == null) ? "null" : "empty") + "! nothing to load");
        }
        else
        {
            saveData = JsonUtility.FromJson<GameplaySaveData>(jsonDataString);
        }

        // A fresh save holds no story to put back, so only one read from the file is staged.
        if (saveData == null)
        {
            saveData = new GameplaySaveData();
            saveData.loadedIn = true;
        }
        else
        {
            saveData.loadedIn = false;
        }

        if (Mgr_DebugTools.ShowSaveDebug)
        {
            Debug.Log(saveData.clipHistory);
        }

        if (Scr_InputMaster.Instance.InGamePlayScene())
        {
            Mgr_Saves.ApplyStagedData(InkMaster.ActiveInstance);
        }
    }
    #endregion

    #region SAVE/LOAD STATE INTERACTION
    //Starts whatever scene the player saved in
    public static void StartSavedScene()
    {
        Mgr_LevelFlow.Instance.LoadScene(saveData.sceneName, null, null);
    }
    #endregion

    #region INK/GAMEPLAY MANAGEMENT

    public static void ApplyStagedData(InkMaster inkMaster)
    {
        if (saveData != null && saveData.loadedIn == false)
        {
            inkMaster.CurrentSpeaker = saveData.speaker;

            // Inject Ink Stack Data
            inkMaster.InkStory.state.LoadJson(saveData.inkJson);
            saveData.loadedIn = true;

            // Inject Ink Dialogue Data
            inkMaster.CurrentSpeechEffect = Helper_Ink.GetSpeechEffectFromString(saveData.speechEffect);

            // Inject Phone Data
            Mgr_Phone.PhoneSystem.UnpackPhoneData(saveData.phoneData);

            if (Mgr_PlayState.GetDialogueTypeFromString(saveData.dialogueType) == Mgr_PlayState.DialogueTypes.Phone)
            {
                // Wipe any on-going dialogue
                inkMaster.WipeSpeech(true);

                // Open phone
                UIUtil.OpenPhone();

                // Enter specified phone state...
                inkMaster.phoneContact = Mgr_Phone.PhoneSystem.GetContactPanel(saveData.phoneTarget);
                Mgr_Phone.PhoneSystem.SwitchContact(saveData.phoneTarget, true);
            }
            else if (Mgr_PlayState.GetDialogueTypeFromString(saveData.dialogueType) == Mgr_PlayState.DialogueTypes.SocialMedia)
            {
                // Wipe any on-going dialogue
                inkMaster.WipeSpeech(true);

                // Open phone
                UIUtil.OpenSocialMedia();
            }

            // Inject Rewind Data
            Scr_RewindSystem.ActiveInstance.ApplyRewindHistoryFromLoad(saveData.clipHistory);

            // Photo Journal Collected Data
            Mgr_Collectables.UnpackPhotoCollectedData(saveData.collectedPhotos);
            Mgr_Collectables.UnpackPhotoUnviewedData(saveData.unviewedPhotos);

            // Inject Memory Collected Data
            Mgr_Collectables.UnpackFlashbackCollectedData(saveData.collectedFlashbacks);
            Mgr_Collectables.UnpackFlashbackUnviewedData(saveData.unviewedFlashbacks);
            
            // Inject levelflow data
            Mgr_Progression.UnpackHistory(saveData.previousSceneHistory, true);
            Mgr_Progression.UnpackHistory(saveData.currentSceneHistory, false);

            if (Mgr_DebugTools.ShowSaveDebug)
            {
                Debug.Log("SAVE DATA APPLIED");
            }
        }
        else
        {
            if (Mgr_DebugTools.ShowSaveDebug)
            {
                Debug.Log("NO SAVE DATA TO APPLY");
            }

        }
    }
    #endregion

    #region GLOBAL INK VARIABLES: UNPACK
    public static void UnpackGlobalVariableString(string s)
    {
        if (string.IsNullOrEmpty(s))
            return;

        string[] inkArray = UnpackString(s);
        foreach (string inkString in inkArray)
        {
            if (inkString == "")
                continue;

            string varName = inkString.Split('=')[0];
            object varObj = GetObjTypeFromString(inkString.Split('=')[1]);

            Mgr_InkVariables.Instance.ChangeGlobalVar(varName, varObj, false);
        }
    }

    public static object GetObjTypeFromString(string s)
    {
        object outputObj = null;
        string typeString = s.Split('|')[0];
        string varString = s.Split('|')[1];

        switch (typeString)
        {
            case "0":
                // Boolean...
                if (varString.ToLower() == "true" || varString.ToLower() == "1" || varString.ToLower() == "t")
                {
                    return true;
                }
                return false;

            case "1":
                return float.Parse(varString, CultureInfo.InvariantCulture);

            case "2":
                return int.Parse(varString);

            case "3":
                return varString;

            default:
                return outputObj;
        }
    }
    #endregion



    #region PACKAGE THINGS INTO STRINGS

    #region DELETE SAVES FUNCTIONALITY
    // Debugging only!
    public static void WipeGameDataSaves()
    {
        saveData = null;

        string filePath = gamePath + GAME_SAVE_PATH;

#if UNITY_EDITOR
        filePath = gamePath + GAME_SAVE_PATH;
#endif

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    // Debugging only!
    public static void WipeSettingsSaves()
    {
        string filePath = gamePath + SETTINGS_SAVE_PATH;

        if (File.Exists(filePath))
        {
            File.Delete(filePath);
        }
    }

    #endregion

    #region PACKAGE SETTINGS INTO STRING
    /// <summary>
    /// Packages ALL settings data currently loaded into memory into a string, and returns that string.
    /// </summary>
    /// <returns>Desired string of settings management variable data.</returns>
    public static string PackageSettingsIntoString()
    {
        string delim = ",";

        // #0: Language
        string l = Mgr_Settings.Language.ToString() + delim;

        // #1-5: Gameplay
        string sdm = Mgr_Settings.SlowDialogueMode.ToString() + delim;
        string adwt = Mgr_Settings.AdditionalDialogueWaitTime.ToString(CultureInfo.InvariantCulture) + delim;
        string paa = Mgr_Settings.Autoplay.ToString() + delim;
        string gl = Mgr_Settings.GridLines.ToString() + delim;
        string pvo = Mgr_Settings.PlayVO.ToString() + delim;

        // #6-8: Graphics
        string fr = Mgr_Settings.FrameRate.ToString() + delim;
        string tvs = Mgr_Settings.ToggleVsync.ToString() + delim;
        string tfs = Mgr_Settings.ToggleFullscreen.ToString() + delim;

        // #9-12: Audio
        string mv = Mgr_Settings.MasterVolume.ToString(CultureInfo.InvariantCulture) + delim;
        string sv = Mgr_Settings.SFXVolume.ToString(CultureInfo.InvariantCulture) + delim;
        string mcv = Mgr_Settings.MusicVolume.ToString(CultureInfo.InvariantCulture) + delim;
        string vov = Mgr_Settings.VOVolume.ToString(CultureInfo.InvariantCulture) + delim;

        // #13-16: Controls
        string gt = Mgr_Settings.GenerousTimer.ToString() + delim;
        string gtf = Mgr_Settings.GenerousTimerFactor.ToString(CultureInfo.InvariantCulture) + delim;
        string js = Mgr_Settings.JoystickSensitivity.ToString(CultureInfo.InvariantCulture) + delim;
        string rs = Mgr_Settings.ResistanceStrength.ToString(CultureInfo.InvariantCulture) + delim;

        // #17-22: more graphics variables
        string a = Mgr_Settings.Antialiasing.ToString() + delim;
        string r = Mgr_Settings.Resolution + delim;
        string th = Mgr_Settings.ToggleHaptics.ToString() + delim;
        string fsc = Mgr_Settings.FontSizeChange.ToString() + delim;
        string us = Mgr_Settings.UIScale.ToString(CultureInfo.InvariantCulture) + delim;
        string ts = Mgr_Settings.TimeScale.ToString(CultureInfo.InvariantCulture) + delim;

        return l + sdm + adwt + paa + gl + pvo + fr + tvs + tfs + mv + sv + mcv + vov + gt + gtf + js + rs + a + r + th + fsc + us + ts;
    }

    public static string PackGlobalVariables()
    {
        string outputString = "";

        foreach (KeyValuePair<string, object> entry in Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary)
        {
            string valueString = "";
            valueString = Convert.ToString(entry.Value, CultureInfo.InvariantCulture);

            switch (entry.Value.GetType().ToString())
            {
                case "System.Boolean":
                    valueString = "0" + "|" + valueString;
                    break;

                case "System.Single":
                    valueString = "1" + "|" + valueString;
                    break;

                case "System.Int32":
                    valueString = "2" + "|" + valueString;
                    break;

                case "System.String":
                    valueString = "3" + "|" + valueString;
                    break;

                default:
                    break;
            }

            outputString += entry.Key + "=" + valueString + ",";
        }

        return outputString;
    }
    #endregion

    #region UNPACKAGE STRING
    static string[] UnpackString(string s)
    {
        string[] returnedArray;
        returnedArray = s.Split(',');

        return returnedArray;
    }
    #endregion
    #endregion

    public static string EncodeSaveDataForSerialisation()
    {
        string original = JsonUtility.ToJson(saveData);
        byte[] bytes = Encoding.UTF8.GetBytes(original);
        return Convert.ToBase64String(bytes);
    }

    public static string DecodeSerialisedSaveData(string data)
    {
        byte[] bytes = Convert.FromBase64String(data);
        return Encoding.UTF8.GetString(bytes);
    }


    #region UTILITIES

    #region TO_BOOL UTILITY
    public bool ContinueFound()
    {
        return true;
    }

    public static bool ToBool(string value)
    {
        switch (value.ToLower())
        {
            case "true":
                return true;

            case "t":
                return true;

            case "1":
                return true;

            case "0":
                return false;

            case "false":
                return false;

            case "f":
                return false;

            default:
                Debug.LogError("Could not parse " + value + " to bool");
                return false;
        }
    }
    #endregion

    #region SAVE-RELATED LOGIC
    private List<object> SavePhoneBubbles(Scr_ContactPanel contact)
    {
        List<object> bubbles = new List<object>();

        // Scroll info
        bubbles.Add(contact.transform.Find("Mask/Content").GetComponent<RectTransform>().sizeDelta.y);

        foreach (Transform child in contact.transform.Find("Mask/Content"))
        {
            string content = null;
		    TextMeshProUGUI _text = child.GetComponentInChildren<TextMeshProUGUI>();
            content = _text.text;

            if (child.name == "PhoneBubbleR(Clone)")
            {
                content = "R_" + content;
            }
            else
            {
                content = "L_" + content;
            }

            bubbles.Add(content);
        }

        return bubbles;
    }
    #endregion
    #endregion

    #region PULLING/PUSHING PER-PLATFORM DATA: Z: PC
    static void PC_WriteGameplayLocal()
    {
        if (!Directory.Exists(gamePath + SAVES_DIR))
        {
            Directory.CreateDirectory(gamePath + SAVES_DIR);
        }

        string saveDataString = EncodeSaveDataForSerialisation();

        string filePath = (Application.isEditor ? "Assets" : gamePath) + GAME_SAVE_PATH;

        StreamWriter sw = new StreamWriter(filePath, false);
        sw.Write(saveDataString);
        sw.Close();
    }

    static void PC_WriteSettingsLocal()
    {
        if (!Directory.Exists(gamePath + SAVES_DIR))
        {
            Directory.CreateDirectory(gamePath + SAVES_DIR);
        }

        string filePath = (Application.isEditor ? "Assets" : gamePath) + SETTINGS_SAVE_PATH;

        StreamWriter sw = new StreamWriter(filePath, false);
        sw.Write(SettingsString);
        sw.Close();

        if (Mgr_DebugTools.ShowSaveDebug) { Debug.Log("saved settings @ " + filePath); }
    }

    static void PC_LoadSettingsLocal()
    {
        string filePath = gamePath + SETTINGS_SAVE_PATH;

        if (!File.Exists(filePath))
        {
            if (Mgr_DebugTools.ShowSaveDebug) { Debug.LogWarning("no settings file found"); }
            return;
        }

        string data = File.ReadAllText(filePath);
        ReceiveSettingsData(data);
    }

    static void PC_LoadGameplayLocal()
    {
        string filePath = gamePath + GAME_SAVE_PATH;

        if (!File.Exists(filePath))
        {
            if (Mgr_DebugTools.ShowSaveDebug) 
            {
                Debug.Log(filePath);
                Debug.Log("no gameplay file found"); 
            }
            return;
        }

        string data = File.ReadAllText(filePath);
        data = DecodeSerialisedSaveData(data);

        ReceiveGameplayData(data);
    }
    #endregion

    #region PULLING/PUSHING PER-PLATFORM DATA: EXTERNAL
    IEnumerator PC_WriteGameplayExternal()
    {
        /// PC SAVING LOGIC
        PC_WriteGameplayLocal();

        /// IMPORTANT!!! this is a coroutine. as such, it always needs a yield return. 
        yield return null;
    }

    IEnumerator PC_WriteSettingsExternal()
    {
        /// PC SAVING LOGIC
        PC_WriteSettingsLocal();

        /// IMPORTANT!!! this is a coroutine. as such, it always needs a yield return. 
        yield return null;
    }

    IEnumerator PC_LoadSettingsExternal()
    {
        /// PC LOADING LOGIC
        PC_LoadSettingsLocal();

        /// IMPORTANT!!! this is a coroutine. as such, it always needs a yield return. 
        yield return null;
    }

    IEnumerator PC_LoadGameplayExternal()
    {
        /// PC LOADING LOGIC
        PC_LoadGameplayLocal();

        /// IMPORTANT!!! this is a coroutine. as such, it always needs a yield return. 
        yield return null;
    }
    #endregion
}
