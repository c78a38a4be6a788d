/*
 * Keeps an inspector-editable mirror of named Ink story variables. cachedVarNames and
 * cachedVarVals are parallel arrays, so the name at index i belongs to the value at index i.
 * SetListeners registers an observer on the active story for each name, so every change flows
 * through UpdateVal into the matching slot. PushVariables writes every slot back as a global
 * variable. GetKnots reads the display names of the clips on the knot track of the active
 * timeline.
 */
using Ink.Runtime;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;
#pragma warning disable 162

public class Scr_DebugState : MonoBehaviour
{
  static Scr_DebugState instance;

  public static Scr_DebugState Instance
  {
    get
    {
      return instance;
    }
    set
    {
      instance = value;
    }
  }

  [Serializable]
  public class VarValue
  {
    [SerializeField]
    public int intValue;

    [SerializeField]
    public bool boolValue;

    [SerializeField]
    public string stringValue;

    /// <summary>
    /// Not serialized, so after a load it is null and GetValue returns intValue until SetValue has
    /// been called once.
    /// </summary>
    [NonSerialized]
    private string valueType;
    public object GetValue()
    {
      if (valueType == "System.String")
      {
        return stringValue;
      }
      if (valueType == "System.Boolean")
      {
        return boolValue;
      }
      return intValue;
    }

    /// <summary>
    /// Only string, bool and int values are stored; a value of any other type leaves both the slot
    /// and its recorded type unchanged.
    /// </summary>
    public void SetValue(object tempVal)
    {
      string type = tempVal.GetType().ToString();

      switch (type)
      {
        case "System.String":
          stringValue = (string)tempVal;
          valueType = type;
          return;

        case("System.Boolean"):
          boolValue = (bool)tempVal;
          valueType = type;
          return;

        case "System.Int32":
          intValue = (int)tempVal;
          valueType = type;
          return;
      }
    }
  }

  [SerializeField]
  public string[] cachedVarNames;

  [SerializeField]
  public VarValue[] cachedVarVals;

  [SerializeField]
  public string testString;

  public void Awake()
  {
    instance = this;
  }


  public void Start()
  {
    for (int i = 0; i < cachedVarNames.Length; i++)
    {
    }
  }


  public void UpdateVal(string name, object val)
  {
    // A name that is not in cachedVarNames is ignored, so observing extra variables does no harm.
    int index = Array.IndexOf(cachedVarNames, name);
    if (index == -1)
    {
      return;
    }
    cachedVarVals[index].SetValue(val);

  }


  public void PushVariables()
  {
    // Loops over the value array but indexes the name array with the same i, so cachedVarNames
    // must be at least as long as cachedVarVals.
    for (int i = 0; i < cachedVarVals.Length; i++)
    {
      Mgr_InkVariables.Instance.ChangeGlobalVar(cachedVarNames[i], cachedVarVals[i].GetValue());
    }
  }


  public void SetListeners()
  {
    for(int i = 0; i < cachedVarNames.Length; i++)
    {
      InkMaster.ActiveInstance.InkStory.ObserveVariable(cachedVarNames[i], (string varName, object newValue) =>
      {
       UpdateVal(varName, newValue);
      });
    }

   }

    /// <summary>
    /// get a list of all the knots in the timeline asset
    /// </summary>
    /// <returns></returns>
  public string[] GetKnots()
  {
    // When there is no active Ink master, an empty array is returned instead of touching the
    // timeline.
    if(InkMaster.ActiveInstance == null)
    {
      return new string[0];
    }
    List<string> knotNames = new List<string>();

    TimelineClip[] clips = TLTracksUtil.GetKnotsTrack(InkMaster.ActiveInstance.PlayableDir.playableAsset as TimelineAsset).GetClips();

    foreach(TimelineClip clip in clips)
    {
      knotNames.Add(clip.displayName);
    }
    return knotNames.ToArray();

  }

}
