using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;

/// <summary>
/// Manages the in-game debug panels: scene info, audio and misc output, variable editing and panel navigation.
/// </summary>
public class Mgr_DebugTools : MonoBehaviour
{
    #region Singleton
    private static Mgr_DebugTools instance;
    public static Mgr_DebugTools Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<Mgr_DebugTools>();
            }
            return instance;
        }
    }
    #endregion

    private const string MAIN_MENU_PANEL_NAME = "MainDebugMenu";

    #region UI Elements
    /// <summary>
    /// Here goes ALL the content from debug that you want to be scrollable on the header panel.
    /// Example of use: scene name, current knot, current shot, etc.
    /// </summary>
    public TextMeshProUGUI sceneDebugText;

    /// <summary>
    /// Here goes ALL the info about the audio tags
    /// Example of use: the last AudioTag played or loaded
    /// </summary>
    public TextMeshProUGUI audioDebugText;

    /// <summary>
    /// Here goes ALL the core knots, duplicator knots and content between ~end~ markers
    /// </summary>
    public TextMeshProUGUI miscDebugText;

    /// <summary>
    /// The content is created whenever the ui is created and all UI components are instantiated.
    /// </summary>
    public Transform VariableContainer;
    #endregion

    [SerializeField]
    GameObject debugPanelsRoot; // All debug panels MUST be a direct children of this to get nav

    #region Debug Data
    Scr_DebugState debugState;
    static string sceneName;
    static string scriptName;
    static string knotName;
    static string shotName;
    static string viewName;
    static string uid;
    static string json;
    static string sceneInfo;
    static int lineID;

    #endregion

    #region Debug Panel Flags
    public static bool ShowSpineDebug = false;
    public static bool ShowMiscDebug = false;
    public static bool ShowSaveDebug = false;
    public static bool ShowInkDebug = false;
    public static bool ShowTLDebug = false;
    public static bool ShowVariableDebug = true;
    #endregion

    #region Debug Info
    /// <summary>
    /// Each setter rebuilds and redraws the whole scene text.
    /// </summary>
    public static string UID { get { return uid; } set {
            uid = value;
            UpdateSceneInfo(); } }
    
    public static string SceneName {
        get { return sceneName; } set {
            sceneName = value;
            UpdateSceneInfo();
        }
    }
    public static string KnotName
    {
        get { return knotName; }
        set
        {
            knotName = value;
            UpdateSceneInfo();
        }
    }
    public static string ShotName
    {
        get { return shotName; }
        set
        {
            shotName = value;
            UpdateSceneInfo();
        }
    }
    public static string ViewName
    {
        get { return viewName; }
        set
        {
            viewName = value;
            UpdateSceneInfo();
        }
    }
    public static int LineID
    {
        get { return lineID; }
        set
        {
            lineID = value;
            UpdateSceneInfo();
        }
    }

    /// <summary>
    /// Updates scene info each time a value is changed and then pushed to the proper text slot
    /// </summary>
    public static void UpdateSceneInfo() {
        // Falls back to the active scene name until a load sets it.
        if (sceneName == null) {
            sceneName = SceneManager.GetActiveScene().name;
        }
        if (scriptName == null) {
            // Reads the property only to trigger the side effects of its getter; scriptName is
            // never assigned here, so this runs on every call.
            _ = Scr_InputMaster.Instance.IsCurrentSceneGameplayScene;
        }

        sceneInfo = "SCENE: " + sceneName + "\n\nKNOT: " + knotName + "\n\nVIEW: " + viewName + "\n\nSHOT: " + shotName + "\n\nTAG: " + uid;

        // Overwrites the scene panel rather than appending.
        SceneDebug(sceneInfo);

    }

    /// <summary>
    /// Copies the entire text of the debug panel to the user's clipboard to facilitate easy report copying
    /// </summary>
    public void CopyDebugInfo() {
        // TextEditor is used as a way to put text onto the system clipboard.
        TextEditor te = new TextEditor();
        te.text = sceneInfo;
        te.SelectAll();
        te.Copy();
    }

    /// <summary>
    /// Appends debug information to the Misc debug panel.
    /// </summary>
    public static void MiscDebug(string s) {
        // Despite "append", the one-argument overloads pass wipe true and replace the text.
        PushDebugText(s, true, Instance.miscDebugText);
    }

    /// <summary>
    /// Appends debug information to the Misc debug panel. User can designate whether or not it adds a new line.
    /// </summary>
    public static void MiscDebug(string s, bool wipe)
    {
        PushDebugText(s, wipe, Instance.miscDebugText);
    }

    /// <summary>
    /// Appends debug information to the Scene debug panel.
    /// </summary>
    public static void SceneDebug(string s)
    {
        PushDebugText(s, true, Instance.sceneDebugText);
    }
    /// <summary>
    /// Appends debug information to the Scene debug panel. User can designate whether or not it adds a new line.
    /// </summary>
    public static void SceneDebug(string s, bool wipe)
    {
        PushDebugText(s, wipe, Instance.sceneDebugText);
    }

    /// <summary>
    /// Appends debug information to the Audio debug panel.
    /// </summary>
    public static void AudioDebug(string s)
    {
        PushDebugText(s, true, Instance.audioDebugText);
    }
    /// <summary>
    /// Appends debug information to the Audio debug panel. User can designate whether or not it adds a new line.
    /// </summary>
    public static void AudioDebug(string s, bool wipe)
    {
        PushDebugText(s, wipe, Instance.audioDebugText);
    }

    /// <summary>
    /// Used to push debug data to various debug panel welds. <para/>
    /// If wipe is TRUE then it places the userdata directly on the weld. Else it appends it one line down.
    /// </summary>
    private static void PushDebugText(string newText, bool wipe, TextMeshProUGUI textTarget)
    {
        // Panels left unassigned are skipped without error.
        if (textTarget == null) {
            return;
        }

        if (wipe) {
            textTarget.text = newText;
        } else {
            textTarget.text += "\n" + newText;
        }
    }

    /// <summary>
    /// Builds and fills in the names for instantiateded UI variables in the debug tools
    /// </summary>
    public void BuildDebugVariableList() {
        Debug.Log("number of variables... " + Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary.Count);
        int i = 0;
        foreach (var item in Mgr_InkVariables.Instance.InkVariableDictionary.StringObjectDictionary) {
            GameObject varUI = null;
            object value = item.Value;
            string name = item.Key;

            // Only string, bool and int variables get a field; other types are logged and skipped.
            switch (value.GetType().ToString()) {
                case "System.String":
                    string s = (string)value;
                    varUI = Instantiate(Resources.Load("varStringField")) as GameObject;
                    varUI.transform.SetParent(VariableContainer);
                    varUI.GetComponent<Helper_VarChanger>().Setup(name, s);
                    Debug.Log("string value");
                    break;
                case "System.Boolean":
                    bool bol = (bool)value;
                    varUI = Instantiate(Resources.Load("varBoolField")) as GameObject;
                    varUI.transform.SetParent(VariableContainer);
                    varUI.GetComponent<Helper_VarChanger>().Setup(name, bol);
                    Debug.Log("bool value");
                    break;
                case "System.Int32":
                    int ints = (int)value;
                    varUI = Instantiate(Resources.Load("varIntField")) as GameObject;
                    varUI.transform.SetParent(VariableContainer);
                    varUI.GetComponent<Helper_VarChanger>().Setup(name, ints);
                    Debug.Log("int value");
                    break;
                default:
                    Debug.LogError(value.GetType().ToString() + " variable type not supported");
                    break;
            }

            if (varUI == null) {
                continue;
            }

            varUI.transform.localScale = Vector3.one;
            // Stacks fields 30 units apart going downward, placed by hand rather than by a layout
            // group.
            varUI.transform.localPosition = new Vector3(0, i);
            i -= 30;
        }

        // Runs over every child of the container, including ones from earlier calls; each must
        // have Helper_VarChanger.
        foreach (Transform variable in VariableContainer) {
            variable.GetComponent<Helper_VarChanger>().FirstUpdateUI();
        }
    }

    /// <summary>
    /// Updates the debug view with the name of the newly loaded scene
    /// </summary>
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode) {
        SceneName = scene.name;
    }
    #endregion


    #region Debug Panel Navigation
    public void PanelToggled(){
        StartCoroutine(I_PanelToggled());
    }
    
    IEnumerator I_PanelToggled(){
        // Waits one frame so activation changes made this frame are visible to activeInHierarchy.
        yield return null; // Wait 1 frame, so the other panels are Enabled/Disabled appropriately
        
        List<DebugPanel> enabledPanels = new List<DebugPanel>();
        foreach(Transform child in debugPanelsRoot.transform){
            if(child.gameObject.activeInHierarchy == true){
                enabledPanels.Add(child.GetComponent<DebugPanel>());
            }
        }
        
        for(int i = 0; i < enabledPanels.Count; i++){
            // The first panel has no previous and the last has no next; links don't wrap around.
            DebugPanel prevPanel = i == 0 ? null : enabledPanels[i-1]; // Clamped to start
            DebugPanel nextPanel = i == enabledPanels.Count-1 ? null : enabledPanels[i+1]; // Clamped to end
            
            enabledPanels[i].SetupNavigation(prevPanel, nextPanel);
        }
    }
    #endregion
    
    
    public void DeleteGameDataButton() {
        Mgr_Saves.WipeGameDataSaves();
    }

    public void DeleteSettingsButton(){
        Mgr_Saves.WipeSettingsSaves();
    }


    #region MonoBehaviour
    void Awake() {
        //Singleton
        if (instance != null && instance != this) { Destroy(this); }
        else instance = this;
        
        
        // Outside debug builds the whole debug object is removed; the early return skips the panel
        // setup.
        if(!Mgr_Build.Instance.IsDebugBuild){
            Destroy(this.gameObject);
            return;
        }
        
        // To prevent cross-pollination, only turn on one "main" debug panel when the game starts
        foreach(Transform child in debugPanelsRoot.transform){
            // Only the panel named MainDebugMenu starts active.
            child.gameObject.SetActive(child.name == MAIN_MENU_PANEL_NAME);
        }
    }

    void Start() {
        UpdateSceneInfo();
    }

    void OnEnable() {

        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    void OnDisable() {

        SceneManager.sceneLoaded -= OnSceneLoaded;
    }
    #endregion

}
