using System;
using System.Collections.Generic;
using Ink.Runtime;
using UnityEngine;

// handles interfacing variables between ink and
// unity
// attach this to an inkMaster prefab
[RequireComponent(typeof(SerializableDictionarySELRAVEX))]
public class Mgr_InkVariables : MonoBehaviour {
	
	static Mgr_InkVariables instance;
	public SerializableDictionarySELRAVEX InkVariableDictionary;
	Dictionary<string, object> tempDict = new Dictionary<string, object>();
	
	
	Transform AffinityIcon;


	private List<string> affinityPoints =
		new List<string>() { "trishPoints", "naserPoints", "naomiPoints", "reedPoints", "rosaPoints", "sagePoints", "stellaPoints" };

	public static Mgr_InkVariables Instance { get {
			if (instance == null) {
				instance = FindObjectOfType<Mgr_InkVariables>();
			}
			return instance; } 
	}
	
	public delegate void OnAffinityChange(string target, int value);

	public static OnAffinityChange AffinityChange;
	
	[SerializeField]
    public static string[] LocalVarNames;
	[SerializeField]
	public static object[] LocalVarVals;
	
	void Awake () {
		// share with other instances of this component
		if (instance != null && instance != this) {
			// Only the component is destroyed, not its GameObject, so the inkMaster object
			// survives.
			Destroy(this);
		} else {
			instance = this;
		}
	}

	private void Start() {
		if (InkVariableDictionary == null) 
			InkVariableDictionary = GetComponent<SerializableDictionarySELRAVEX>();
	}
	
	// called at runtime to prepare variables for use in ink
	public void VariablesToInk () {
		if (InkMaster.ActiveInstance != null) {
			VariablesToInk(InkMaster.ActiveInstance);
		}
	}
	
	public void VariablesToInk (InkMaster ink) {
		if (ink.InkStory == null) {
			return;
		}

		// copy the contents of InkVariableDictionary to the temp
		// dict, because if we edit the IVD instead of the temp one,
		// the for loop crashes since the set changes mid-loop
		tempDict.Clear();
        foreach (KeyValuePair<string, object> valuePair in InkVariableDictionary.StringObjectDictionary)
        {
	        tempDict.Add(valuePair.Key,valuePair.Value);
        }
        
		foreach (KeyValuePair<string, object> valuePair in tempDict){
				// Null values are skipped, so a null entry never clears or overwrites the ink
				// value.
				if(valuePair.Value == null)
				continue;
	            // Keys that ink doesn't declare are skipped, so the dictionary can hold game-only
	            // variables without breaking the story.
	            if (ink.InkStory.variablesState[valuePair.Key] != null)
	            {
		            // Ink values come back boxed, so this compares references; an equal value in a
		            // new box still counts as different and is written again.
		            if (ink.InkStory.variablesState[valuePair.Key] != valuePair.Value)
		            {
			            ink.InkStory.variablesState[valuePair.Key] = valuePair.Value;
		            }
	            }
        }
	}

	// when ink VAR definitions match varsToMirror,
	// set up delegates to update the dict when they change
	public void SetVariableListeners (InkMaster inkM) {
		if (InkVariableDictionary == null)
			InkVariableDictionary = GetComponent<SerializableDictionarySELRAVEX>();
		
		if (InkVariableDictionary.StringObjectDictionary.Count == 0)
			return;
		
		// ObserveVariable can't be called twice on the same var without
		// causing problems. This approach means InkVariableDictionary must be populated
		// in the editor. If we wanted to do it at runtime, we would have to
		// iterate all variables in ink and check if each one was in the CKVD every time the ink master loaded.

		foreach (KeyValuePair<string, object> entry in InkVariableDictionary.StringObjectDictionary){
			//only listen for a variable if it actually exists in ink
			if (inkM.InkStory.variablesState[entry.Key] != null)
			{
                // Each call adds another observer, so calling this twice for one story makes every
                // change reach ChangeGlobalVar twice.
                inkM.InkStory.ObserveVariable(entry.Key,
                (varName, newValue) =>
                {
                    // The closure uses entry.Key rather than varName; each foreach pass gets its
                    // own entry, so each listener keeps its own key.
                    ChangeGlobalVar(entry.Key, newValue);
                });
			}
		}
	}
	
	public void ChangeGlobalVar (string key, object value, bool pushChangeToInk = false) {
		if (InkVariableDictionary == null) {
			// Unity's null check on this is true once the component is destroyed, for example by a
			// listener that fires after teardown; GetComponent would throw then.
			if (this == null) {
				return;
			}
			InkVariableDictionary = GetComponent<SerializableDictionarySELRAVEX>();
		}

		if (InkVariableDictionary.StringObjectDictionary.ContainsKey(key)) {
		    // Boxed values are compared by reference here too, so an unchanged int can still run
		    // the affinity path with a delta of 0.
		    if (InkVariableDictionary.StringObjectDictionary[key] != value) {
			    
				if (affinityPoints.Contains(key)) {
				    // Affinity values must be boxed ints or these casts throw. Example: stored 3,
				    // new 5 gives delta 2.
				    int delta = ((int) value) - ((int) InkVariableDictionary.StringObjectDictionary[key]);
				    
				    if (delta > 0) {
					    // The old value is read before the write below, so the flashback check
					    // sees both ends of the rise, 3 to 5.
					    Mgr_Collectables.Instance.CheckForFlashback(key.Replace("Points", ""), (int)value, (int)InkVariableDictionary.StringObjectDictionary[key]);
				    }
				    // The clamp applies only on a drop. A first value, or a rise that is still
				    // below MinAffinity, is stored unclamped.
				    if (delta < 0 && (int) value < Affinity.MinAffinity) {
					    //if we're dipping below min affinity, don't change the char
					    // but still set var back to the min, and push back to ink
					    // so the knot conditions work out
					    value = Affinity.MinAffinity;
					    // Forcing the push sends the clamped value back to ink, or ink would keep
					    // the lower number.
					    pushChangeToInk = true;
				    }
						PrettyPrint.pprint($"\"{key}\" changed by {delta}, is now {(int) value}", "Affinity", "#ff9e42", printToUnity:true, displayRepeats:true, logLevel:LogLevel.Debug);
						InkVariableDictionary.StringObjectDictionary[key] = value;
						// The progress bar drops a plus or minus marker for the character at the next advance.
						if (delta != 0) AffinityChange?.Invoke(key.Replace("Points", ""), delta);
				    
				} else {
						PrettyPrint.pprint($"\"{key}\" variable changed from {InkVariableDictionary.StringObjectDictionary[key]} to {value}", "Ink Variables", "#38b2a5", printToUnity:true, displayRepeats:true, logLevel:LogLevel.Debug);
						InkVariableDictionary.StringObjectDictionary[key] = value;
				}
		    }
		} else {
			// add keys if they don't exist (in the IVD, or in the ink)
        
			InkVariableDictionary.StringObjectDictionary.Add(key, value);
        
			// A first sighting of an affinity key also runs the flashback check, with only the
			// current value.
			if (affinityPoints.Contains(key)) {
					PrettyPrint.pprint($"\"{key}\" starting at {(int) value}", "Affinity", "#ff9e42", printToUnity:true, displayRepeats:true, logLevel:LogLevel.Debug);
					
			        Mgr_Collectables.Instance.CheckForFlashback(key.Replace("Points", ""), (int)value, (int)value - 1);
			} else {
				PrettyPrint.pprint($"\"{key}\" variable starting at {value}", "Ink Variables", "#38b2a5", printToUnity:true, displayRepeats:true, logLevel:LogLevel.Debug);
			}
		}
		
		if (pushChangeToInk) {
			// The push happens only in play mode, so edits made outside play touch only the
			// dictionary.
			if (Application.isPlaying) {
				if (InkMaster.ActiveInstance != null) {
					InkMaster.ActiveInstance.InkStory.variablesState[key] = value;
				}
				else {
					Debug.LogError("Tried to change variable " + key + " in ink but no ink master active");
				}
			}
		}
	}
	
	public static void ActivateAffinityIndicator() {
		SceneMaster.Instance.AffinityIcon.SetActive(true);
	}
	
	public static void GetLocalInkVariables (Story _story) {
        List<string> names = new List<string>();
        List<object> values = new List<object>();
        // Enumerating variablesState gives names; each value is read back by name.
        foreach (string varName in _story.variablesState) {
				
			names.Add(varName);
			values.Add(_story.variablesState[varName]);

			if (Instance.InkVariableDictionary == null) {
				Instance.InkVariableDictionary = Instance.GetComponent<SerializableDictionarySELRAVEX>();
			}
			// Only missing keys are added, so values already held in the dictionary are never
			// overwritten by the story's.
			if (!Instance.InkVariableDictionary.StringObjectDictionary.ContainsKey(varName)) {
				Instance.InkVariableDictionary.Add(varName, _story.variablesState[varName]);
			}
        }
        
		LocalVarNames = names.ToArray();
		LocalVarVals = values.ToArray();
	}

	// currently used for affinity pts - build up vote total
	public static object GetVariableValue (string varName) {
		// This only logs; the indexer below still throws KeyNotFoundException for a missing key.
		if (!instance.InkVariableDictionary.StringObjectDictionary.ContainsKey(varName)) {
			PrettyPrint.pprint($"Tried to access variable that doesnt currently exist: {varName}", "Ink Variables", "#38b2a5", printToUnity:true, displayRepeats:true, logLevel:LogLevel.Debug);
		}
		return instance.InkVariableDictionary.StringObjectDictionary[varName];
    }
	
	public static void PrintVars () {
		foreach (KeyValuePair<string, object> entry in instance.InkVariableDictionary.StringObjectDictionary){
			Debug.Log(entry.Key + " " + entry.Value?.ToString());
		}
	}

	public static void Reset () {
		Instance.InkVariableDictionary.Reset();
	}
}
