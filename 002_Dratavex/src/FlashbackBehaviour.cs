/*
 * Clip data for a flashback phase: which of four transitions it plays, and a focus point used by
 * the middle two.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class FlashbackBehaviour : ClipAwareBehaviour
{
    public FlashbackTransitionType kind = FlashbackTransitionType.LeaveReality;
    public Vector2 focus = new Vector2(0, 0);
    public enum FlashbackTransitionType
    {
        LeaveReality,
        StartFlashback,
        EndFlashback,
        ResumeReality
    }
}
