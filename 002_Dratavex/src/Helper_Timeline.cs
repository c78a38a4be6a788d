/*
 * Declares an empty component with no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.Timeline;


public class Helper_Timeline : MonoBehaviour {
    
}
