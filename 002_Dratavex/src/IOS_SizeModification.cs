using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Both callbacks are empty, so this component does nothing.
/// </summary>
public class IOS_SizeModification : MonoBehaviour
{

    void Awake()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

}
