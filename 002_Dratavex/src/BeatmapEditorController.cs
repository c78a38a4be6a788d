/*
 * Shows or hides two sets of objects once, on Awake, using the Editing and Developing flags.
 * Editing forces Developing on, so the editing objects never appear without the development ones.
 */
using UnityEngine;

public class BeatmapEditorController : MonoBehaviour {
    public GameObject[] ShowWhenEditing;
    public GameObject[] ShowWhenDeveloping;
    [field: SerializeField]
    public bool Editing { get; private set; } = false;
    [field: SerializeField]
    public bool Developing { get; private set; } = false;

    public void Awake() {
        RefreshActives();
    }

    private void RefreshActives() {
        if (Editing) {
            Developing = true;
        } 

        foreach (var go in ShowWhenEditing) {
            go.SetActive(Editing);
        }
        foreach (var go in ShowWhenDeveloping) {
            go.SetActive(Developing);
        }
    }
}
