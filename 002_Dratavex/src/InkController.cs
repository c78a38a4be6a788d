/*
 * Editor-button relay: each public method forwards to the InkMaster. Start runs in edit mode too,
 * and fills ink from the same GameObject when it is unassigned. ResetClipColours clears the match
 * marks on the director's ink track.
 */
using UnityEngine;
using UnityEngine.Timeline;

[ExecuteInEditMode]
public class InkController : MonoBehaviour
{
    #region variables
    public InkMaster ink;
    #endregion
    #region Unity Callbacks
    public void Start()
    {
        if (ink == null)
        {
            ink = GetComponent<InkMaster>();
        }


    }
    #endregion
    #region Editor Buttons
    public void Continue()
    {
        // Passes false, the same argument InkClipList uses when it continues after a post-clip
        // interstitial.
        ink.Continue(false);
    }
    public void Reset()
    {
        ink.Reset();
    }
    public void ResetCallStack()
    {
        ink.ResetCallStack();
    }
    public void ReassignStory()
    {
        ink.ReassignStory();
    }
    public void WipeSpeech()
    {
        ink.WipeSpeech(false);
    }

    public void ResetArch()
    {
    }
    public void ResetClipColours()
    {
        TLTracksUtil.GetInkTrack(ink.PlayableDir.playableAsset as TimelineAsset, true).ResetIsMatched();
    }

    #endregion
    #region Public
    #endregion
}
