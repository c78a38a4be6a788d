using System;

/// <summary>
/// A serializable dictionary of values under string names, e.g. the saved Ink variables.
/// </summary>
[Serializable]
public class StringObjectDictionary : SerializableDictionary<string, object> {
}
