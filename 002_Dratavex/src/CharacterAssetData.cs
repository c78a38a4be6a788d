using System.Collections.Generic;
using UnityEngine;
using Spine.Unity;
using Spine;
using Dratavex;
using UnityEngine.Assertions;
using System;

[ExecuteInEditMode]
[CreateAssetMenu(fileName = "CharacterAssetData", menuName = "ScriptableObjects/CharacterAssetData", order = 1)]
public class SO_Character : ScriptableObject
{
    // OVERRIDE THIS TO TRUE BY SCRIPT ONLY
    [HideInInspector] public bool hasAlternativeMouth;

    // ************************************* OFTEN EDIT THIS STUFF ***************************************************

    public List<string> mouthTypes;

    public enum Angle { 
        unique, FA2, FA, F, S, BA 

    }

    [SerializeField] public SkeletonDataAsset skeletonDataAsset;

    [SerializeField] public List<CharacterAnimation> animations;

    /// <summary>
    /// Built from animations by BuildDict, with the name as key; the first entry wins when names
    /// repeat.
    /// </summary>
    public Dictionary<string, CharacterAnimation> animationsMap;


    public const string neutral = "neutral";
    public const string downturned = "downturned";
    public const string undefined = "undefined: ";
    /// <summary>
    /// Mouth variants derived from slot and attachment names in the Spine skeleton.
    /// </summary>
    private List<string> allowedMouthSlots = new List<string> {"Mouth", "Mouth F", "Mouth FA", "Mouth S", "Mouth BA"};



    public int defaultMouth;

    public void OnAwake() {
        BuildDict();
    }

    /// <summary>
    /// Rebuilt from scratch each time, so it reflects the current list; it then scans for mouth
    /// variants.
    /// </summary>
    public void BuildDict() {
        animationsMap = new Dictionary<string, CharacterAnimation>();
        
        foreach(CharacterAnimation thisAnimation in animations)
        {
            if (!animationsMap.ContainsKey(thisAnimation.name))
            {
                animationsMap.Add(thisAnimation.name, thisAnimation);
            } else
            {
                Debug.Log("got to this strange edgecase, datadictionary already has this entry" + thisAnimation.name);
            }
        }
        CheckForAltMouths();
    }

    /// <summary>
    /// Attachments are pooled across all skins for every slot whose name starts with "mouth" or
    /// "Mouth".
    /// </summary>
    public void CheckForAltMouths()
    {
        if (skeletonDataAsset == null) {
            Debug.LogWarning("skeletonDataAsset is null in CheckForAltMouths?? we don't know why this happens; is " + this.name + " valid?");
            return;
        }

        List<int> mouthSlotIndices = new List<int>();
        List<Skin.SkinEntry> mouthAttachments = new List<Skin.SkinEntry>(); // skinItem has a name
        List<string> mouths = new List<string>();
        
        // find skins by defining them in slots with "Mouth" in the name
        if (!skeletonDataAsset.IsLoaded) {
            // Loads the skeleton data first so that skeletonData is filled before it is read.
            skeletonDataAsset.GetSkeletonData(false);
        }

        foreach(SlotData slot in skeletonDataAsset.skeletonData.Slots) // gets their indices; they're the same for each skin
        {
            if (slot.Name.StartsWith("mouth") || slot.Name.StartsWith("Mouth")) {
                if (!mouthSlotIndices.Contains(slot.Index)) {
                    mouthSlotIndices.Add(slot.Index);
                }
            }
        }
        
        // From each mouth, get the attachments
        foreach(int mouthSlot in mouthSlotIndices)
        {
            foreach(Skin skin in skeletonDataAsset.skeletonData.Skins)
            {
                // GetAttachments appends to the shared list, so attachments from every skin add
                // up.
                skin.GetAttachments(mouthSlot, mouthAttachments);
            }
        }

        // Convert to an easy-to-sort list of mouth types from the attachment names
        foreach(Skin.SkinEntry skinItem in mouthAttachments)
        {
            string workingStr =  skinItem.Name;
            if (workingStr.Contains("_")) { // this is annoying for some reason
                // Only the part after the first underscore is kept. "x_MA" becomes "MA", and
                // anything after a second underscore is dropped.
                workingStr = workingStr.Split('_')[1];
            }
            workingStr = workingStr.Trim();

            // Three or more characters: the first is cut off, so "MAB" becomes "AB", unless the
            // text contains "mouth".
            if (workingStr.Length > 2) { // cut off neutral "mouth" part
                if (!(workingStr.Contains("mouth") || workingStr.Contains("Mouth"))) {
                    TryAdd(workingStr.Substring(1), mouths);
                }
            }
            else if (workingStr.Length == 2) { // cut off neutral "m" part
                // Two characters ending in "2" mean downturned. Others become, for example,
                // "undefined: A" and are added even if already present.
                if (workingStr.Substring(1) == "2") {
                        TryAdd(downturned, mouths);
                } else {
                    mouths.Add(undefined + workingStr.Substring(1));
                }
            }

            else if (workingStr.Length == 1) { // is M
                TryAdd(neutral, mouths);
            }
            
            else {
                PrettyPrint.pprint("[SO_Character: " + this.name + "] " + skinItem.Name + " can not be processed for alt mouths, probably misnamed", 
                    color: "#f0cafc");
                continue;
            }

            
        }

        // Only ever set to true here, never back to false.
        if (mouths.Count > 1) {
            hasAlternativeMouth = true;
        }

        mouthTypes = new List<string>();
        // Because mouths can have names that have duplicates, e.g. "Mouth S" and "Mouth BA" mapping to the proper value, "B",
        // we need to recheck when we have to actually add the mouth to the imageMouthMap, which only goes by the purely
        // letter shorthand.
        if (mouths.Contains(neutral)) {
            mouthTypes.Add(neutral);
        }
        if (mouths.Contains(downturned)) {
            mouthTypes.Add(downturned);
        }

        foreach(string mouth in mouths) {
            TryAdd(mouth, mouthTypes);
        }


        void TryAdd(string mouth, List<string> targetList) {
            if (!targetList.Contains(mouth)) {
                targetList.Add(mouth);
            }
        }


    }
    
    /// <summary>
    /// Builds the map on first use. Logs an error and returns null for an unknown name.
    /// </summary>
    public Sprite GetSprite(string name)
    {
        if (animationsMap == null) {
            BuildDict();
        }
        
        CharacterAnimation result = null;

        if (animationsMap.TryGetValue(name, out result))
        {
            return result.sprite;
        }

        else
        {
            Debug.LogError("no sprite of name " + name + " found in SO_Character of " + this.name);
            return null;
        }
    }

    /// <summary>
    /// Returns null both for a null name and for an unknown one, so callers must check.
    /// </summary>
    public List<string> GetSpines(string name) {
        if (name == null) {
            Debug.LogError("no expression name string passed");
            return null;
        }
        if (animationsMap == null) {
            BuildDict();
        }
        
        CharacterAnimation result = null;
        
        if (animationsMap.TryGetValue(name, out result))
        {
            return result.animationParts;
        }

        return null;
    }

    // Use this to check for anything that might've changed since the last inspector view
    // Unity is single threaded so it shouldn't need waitforframe to keep up
    public void OnValidate() {
        List<string> tempList = new List<string>();

        // iterate the animationlist. if any sprite is null, ignore
        foreach (CharacterAnimation thisAnimation in animations) {
            if (thisAnimation.sprite != null) {
                thisAnimation.name = PullName(thisAnimation.sprite);
            };
        }

        BuildDict();
    }

    
    public string PullName(Sprite sprite)
    {
        // The name is the last underscore-separated part: "char_face_happy" gives "happy".
        string[] allFolders = sprite.name.Split('_');
        return allFolders[allFolders.Length - 1];
    }
}

[System.Serializable]
public class CharacterAnimation
{
    [HideInInspector] public Sprite sprite;
    public string name;
    /// <summary>
    /// The animation picker reads its choices from a skeletonDataAsset field.
    /// </summary>
    [SpineAnimation("", "skeletonDataAsset")]
    public List<string> animationParts = new List<string>();
    }
