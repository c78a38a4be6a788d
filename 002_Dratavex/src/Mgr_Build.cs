using UnityEngine;
using SimpleJSON;

/// <summary>
/// Helps us understand what build we're dealing with and how to display it.
/// </summary>
[ExecuteInEditMode]
public class Mgr_Build : MonoBehaviour
{
    /// <summary>
    /// Turn on if additional info needs to be displayed about the Debug Build
    /// </summary>
    [SerializeField] bool isDebugBuild = false;


    public Dratavex.BuildManifest BuildManifest;
    private static Mgr_Build instance;
    public bool IsDebugBuild { get => isDebugBuild; set => isDebugBuild = value; }

    public static Mgr_Build Instance {
        get {
            if (instance == null) {
                instance = FindObjectOfType<Mgr_Build>();
            }
            return instance;
        }
    }

    /// <summary>
    /// Generates a string from the build manifest
    /// </summary>
    public string BuildVersion() {
        
        // The editor always reports "Editor Build" and never reads a manifest.
        if (UnityEngine.Application.isEditor) {
            return "Editor Build";
         }

        if (BuildManifest == null) {
            LoadBuildManifest();
        }
        
        // Fields missing from the manifest come out as empty text in this string.
        string formattedBranch = BuildManifest.buildDate + " [" + BuildManifest.scmBranch + " / #" + BuildManifest.scmCommitId + "]";
        if (BuildManifest.author != null){
            formattedBranch += " @" + BuildManifest.author;
        }

        return formattedBranch;
    }

    /// <summary>
    /// gets you the BuildManifest from the generated json file
    /// </summary>
    public void LoadBuildManifest() {
        BuildManifest = new Dratavex.BuildManifest();

        // The cloud build manifest takes priority; BuildManifest is a fallback.
        TextAsset manifestTextAsset = Resources.Load("UnityCloudBuildManifest") as TextAsset;
        if (manifestTextAsset == null)  {
            manifestTextAsset = Resources.Load("BuildManifest") as TextAsset;
        }

        // With neither resource present, the manifest stays with its default fields.
        if (manifestTextAsset != null) {
            string manifest = manifestTextAsset.text;

            // If the text isn't a JSON object, DM is null and the indexers below throw.
            JSONObject DM = JSON.Parse(manifest) as JSONObject;
            BuildManifest.buildDate = (string)DM["buildDate"];
            BuildManifest.scmCommitId = (string)DM["scmCommitId"];
            BuildManifest.scmBranch = (string)DM["scmBranch"];
            BuildManifest.author = (string)DM["author"];
        }
    }

    /// <summary>
    /// Loaded in Awake (edit mode too), so other objects can read it in their own Awake only if
    /// this one runs first.
    /// </summary>
    void Awake() {
        LoadBuildManifest();
    }
}
