/*
 * Lets Unity store a Dictionary by copying it into parallel key and value arrays before
 * serialization and rebuilding it from them afterwards. A MonoBehaviour then holds one such
 * string-to-object map as a scene singleton, with reset and add-if-absent helpers.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SerializableDictionary <TKey, TValue>
	: Dictionary <TKey, TValue>, ISerializationCallbackReceiver
{

    [SerializeField]
    private TKey[] m_keys;
    [SerializeField]
    private TValue[] m_values;

    public SerializableDictionary() : base() {}
    public SerializableDictionary(IDictionary<TKey, TValue> dict) : base(dict.Count) {
        foreach(KeyValuePair<TKey,TValue> kvp in dict) {
            this[kvp.Key] = kvp.Value;
        }
    }

    public void CopyFrom(IDictionary<TKey, TValue> dict) {
        Clear();
        foreach (KeyValuePair<TKey, TValue> kvp in dict) {
            this[kvp.Key] = kvp.Value;
        }
    }

    public void OnAfterDeserialize() {
        // Rebuilds only when both arrays exist and have equal length; otherwise the current
        // entries stay. Duplicate keys resolve to the last value, and the arrays are dropped
        // afterwards.
        if (m_keys != null && m_values != null && m_keys.Length == m_values.Length) {
            this.Clear();
            int n = m_keys.Length;
            for (int i = 0; i < n; ++i) {
                this[m_keys[i]] = m_values[i];
            }
            m_keys = null;
            m_values = null;
        }
    }

    public void OnBeforeSerialize() {
        int n = Count;
        m_keys = new TKey[n];
        m_values = new TValue[n];
        int i = 0;
        // Both arrays are filled in one enumeration, so key i and value i belong together.
        foreach (var kvp in this) {
            m_keys[i] = kvp.Key;
            m_values[i] = kvp.Value;
            ++i;
        }
    }

}

public class SerializableDictionarySELRAVEX : MonoBehaviour
{
    public TextAsset globalVariableTXT; // Reference to the TXT file
    private string[] globalVariables;

    [SerializeField] private StringObjectDictionary m_stringObjectDictionary;

    private static SerializableDictionarySELRAVEX instance = null;
    public static SerializableDictionarySELRAVEX Instance
    { get
        {
            if(instance == null)
            { 
                // Falls back to finding the object named SavesManager when no Awake has set the
                // instance yet.
                instance = GameObject.Find("SavesManager").GetComponent<SerializableDictionarySELRAVEX>();
            }   
            return instance;
        }
    }
    
    void Awake()
    {
        instance = this;
    }

    public IDictionary<string, object> StringObjectDictionary
    {
        get { return m_stringObjectDictionary; }
        // Copies the entries into the existing serialized field instead of replacing it.
        set { m_stringObjectDictionary.CopyFrom(value); }
    }
    
    public void Reset()
    {
        this.StringObjectDictionary = new Dictionary<string, object>();
    }

    public void LoadVariableList()
    {
        Reset();
    }

    // Add a variable and its value to the dictionary
    public void Add(string name, object value)
    {
        // An existing name keeps its value; Add does not overwrite it.
        if (!this.StringObjectDictionary.ContainsKey(name))
        {
            this.StringObjectDictionary.Add(name, value);
        }
    }
}
