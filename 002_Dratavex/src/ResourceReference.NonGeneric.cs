/// <summary>
/// Non-generic base of ResourceReference&lt;T&gt;, so references of any asset type can be held
/// together.
/// </summary>
[System.Serializable]
public abstract class ResourceReference {
}
