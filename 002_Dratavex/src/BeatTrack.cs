/*
 * Pairs a track's ring with the container BeatCatcher parents its beat objects into.
 */
using UnityEngine;

public class BeatTrack : MonoBehaviour {
    public BeatRing BeatRing;
    public GameObject BeatContainer;
}
