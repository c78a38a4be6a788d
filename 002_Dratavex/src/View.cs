using UnityEngine;
#if UNITY_EDITOR
using UnityEditor;
#endif
using System.Collections.Generic;
using System.Text.RegularExpressions;

public class View : MonoBehaviour
{

    [Tooltip("For use with things like minigames that are not turned on / off by timelines. ")]
    public bool StartEnabled;
    public int ID;
    public string ViewID;
    public string viewName;
    public List<int> AssociatedShots;
    public bool finalAsset;
    [HideInInspector]
    public string[] characters;

    public CharacterCtrl[] charCtrls;

    [HideInInspector]
    public GameObject finalBackground;
    [HideInInspector]
    public GameObject finalBackgroundAsset;
    Camera cam;

    public float currentSwayDistMult;
    public float currentSwaySpdMult;
    public float currentBlend;
    public bool timelineControlledView;

    public bool visibleThisFrame;

    public bool isCKnot;
    public bool keepTexturesInMemory;

    public Camera Cam
    {
        get
        {
            if (cam == null)
                cam = GetCamera();
            return cam;
        }
        set { cam = value; }
    }

    float debugLoadStartTime = -1;

    private Camera GetCamera()
    {
        return transform.Find("CameraController").GetComponentInChildren<Camera>(true);
    }

    /// <summary>
    /// Call this from Unity Editor to locate the character child objects
    /// </summary>
    public void FindSpineCharacters()
    {

        // just track spines inside final contents - don't bother with silhouettes or anything
        if (transform.Find("FinalContents") != null) {
            charCtrls = transform.Find("FinalContents").GetComponentsInChildren<CharacterCtrl>();
            return;
        }
        Debug.Log("no final contents and thus no spines in this shot");
    }

    /// <summary>
    /// Populates ID, viewName, and checks BG and character information based on its own name
    /// </summary>
    public void PullInfo()
    {
        string n = gameObject.name;
        string myID = n.Split('_')[0]; // pull out "S1" or whatever from the front
        ViewID = myID;
        viewName = n.Replace(myID + "_", ""); // remove the S1 etc
        myID = Regex.Replace(myID, "[A-Za-z ]", "");
        if (int.TryParse(myID, out int parsedID))
            ID = parsedID;

        CheckForExistingBG();
    }

    public Transform FindCharInView(string charName) {

        Transform character = null;

        // check in final contents first
        Transform fc = transform.Find("FinalContents");
        if(fc != null) {
            character = fc.Find(charName);
            if (character != null) {
                return character;
            }

            // check in all immediate children for characters
            foreach(Transform curChildTrans in transform) {
                if(curChildTrans.Find(charName) != null) {
                    return curChildTrans.Find(charName);
                }
            }

            // lastly check for rhubarb sprite (old system)
            foreach (FriendlyMonster.RhubarbTimeline.RhubarbSprite curSprite in fc.GetComponentsInChildren<FriendlyMonster.RhubarbTimeline.RhubarbSprite>()) {
                if(curSprite.gameObject.name.Contains(charName)) {
                    return curSprite.transform;
                }
            }
        }
        Debug.LogError("did not find a character of name " + charName + " in " + name);
        return null;
    }

    /// <summary>
    /// Searches for an asset matching the GameObject's viewName
    /// </summary>
    public void CheckForExistingBG()
    {
        Transform child = transform.Find("FinalContents/" + viewName);
        if (child != null)
            finalBackgroundAsset = child.gameObject;
    }

    #region preload stuff
    void Awake()
    {
        if(isCKnot && Application.isPlaying) {
            foreach(CKnotCharacterInfo curInfo in gameObject.GetComponentsInChildren<CKnotCharacterInfo>()) {
                curInfo.SetOpacity(0);
            }
        }

        if (keepTexturesInMemory)
            PreloadView();


    }


    #endregion

    #region texture loading
    HashSet<Texture2D> shotSpriteTextures;
    void GetAllTexturesIfNecessary() {
        if (shotSpriteTextures != null) return;

        shotSpriteTextures = GetAllSpriteTexturesInChildren(gameObject);
    }

    void SetAllMipLevels(bool load) {
        GetAllTexturesIfNecessary();

        foreach (Texture2D curTex in shotSpriteTextures) {
            LoadOrUnloadTexture(curTex, load);
        }
    }


    public bool IsViewLoaded() {
        return AreTexturesLoaded(shotSpriteTextures);
    }

    public void PreloadView() {
        SetAllMipLevels(true);
        debugLoadStartTime = Time.realtimeSinceStartup;
    }

    public void UnloadView() {
        SetAllMipLevels(false);
    }


    public static HashSet<Texture2D> GetAllSpriteTexturesInChildren(GameObject go) {

        HashSet<Texture2D> result = new HashSet<Texture2D>();
        foreach (SpriteRenderer curSpriteRend in go.GetComponentsInChildren<SpriteRenderer>(true)) {
            Sprite curSpr = curSpriteRend.sprite;
            if (curSpr == null) continue;

            Texture2D curTex = curSpr.texture;
            if (curTex.name == "squarewhite") {
                // skip opacity whites, add everything else
                continue;
            }

            result.Add(curSpr.texture);
        }

        return result;
    }

    public static bool AreTexturesLoaded(HashSet<Texture2D> spriteTextures) {
        foreach (Texture2D curTex in spriteTextures) {
            if (!IsTextureLoaded(curTex)) {
                return false;
            }
        }

        return true;
    }

    public static void LoadOrUnloadTexture(Texture2D curTex, bool load) {

        int mipLevel = 99;
        if (load) {

            mipLevel = QualitySettings.masterTextureLimit;

            if (curTex.ignoreMipmapLimit) {
                // sprites like scribbles that need to ignore mips
                mipLevel = 0;
            }
        }

        curTex.minimumMipmapLevel = curTex.requestedMipmapLevel = mipLevel;
    }

    public static bool IsTextureLoaded(Texture2D curTex) {
        return curTex.IsRequestedMipmapLevelLoaded();
    }

    #endregion
}
