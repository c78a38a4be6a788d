/*
 * Removes its own GameObject as soon as the component wakes.
 */
using UnityEngine;

public class Helper_PlayDestroy : MonoBehaviour {
    void Awake() {
        Destroy(this.gameObject);
    }
    void Update() {

    }
}
