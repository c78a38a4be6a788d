using UnityEngine;

/// <summary>
/// Keeps this object alive across scene loads.
/// </summary>
public class DontDestroy : MonoBehaviour
{
    void Awake()
    {
        // Keeps the whole object alive, so any duplicate placed in later scenes piles up.
        DontDestroyOnLoad(gameObject);
    }
}
