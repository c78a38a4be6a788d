using UnityEngine;

/// <summary>
/// Has no behaviour; adding it does nothing.
/// </summary>
public class VSChecker : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
