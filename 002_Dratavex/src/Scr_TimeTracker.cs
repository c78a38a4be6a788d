using UnityEngine;
using UnityEngine.Playables;

/// <summary>
/// Also runs in the editor when not playing.
/// </summary>
[ExecuteInEditMode]

public class Scr_TimeTracker : MonoBehaviour
{
    PlayableDirector dir;

    [SerializeField]
    private double editorPlayTime;

    public bool playFromStart;
    bool bootUp = false;

    // Update is called once per frame
    void Update()
    {
    }
}
