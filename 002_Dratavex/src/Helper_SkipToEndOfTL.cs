/*
 * Jumps a given timeline director to its end by setting its time to its duration.
 */
using UnityEngine.Playables;
using UnityEngine;

public class Helper_SkipToEndOfTL : MonoBehaviour
{

    public void SkipTL(PlayableDirector dir)
    {
        dir.time = dir.duration;
    }
}
