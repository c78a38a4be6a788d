/*
 * Clip data for a layer fade: whether it fades in or out.
 */
using UnityEngine;
using UnityEngine.Playables;

[System.Serializable]
public class FadeLayerBehaviour : ClipAwareBehaviour
{
    public FadeLayerDirection kind = FadeLayerDirection.FadeIn;
    public enum FadeLayerDirection
    {
        FadeIn,
        FadeOut
    }
}
