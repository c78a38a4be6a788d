using System;

/// <summary>
/// One autosave of the story: the scene, the ink state, the dialogue and phone state, the
/// collectables and the history, as Mgr_Saves writes and reads it with JsonUtility.
/// </summary>
[Serializable]
public class GameplaySaveData
{
    public string sceneName;
    public string speaker;
    public string inkJson;
    public string speechEffect;
    public string dialogueType;
    public string phoneTarget;
    public string phoneData;
    public string socialMediaData;
    public string clipHistory;
    public string collectedPhotos;
    public string unviewedPhotos;
    public string collectedFlashbacks;
    public string unviewedFlashbacks;
    public string previousSceneHistory;
    public string currentSceneHistory;
    public string globalVariables;

    // Set once ApplyStagedData has put this save back into the running story.
    public bool loadedIn;
}
