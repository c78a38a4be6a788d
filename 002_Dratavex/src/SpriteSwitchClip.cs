using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[System.Serializable]
public class SpriteSwitchClip : ClipAwareClip<SpriteSwitchBehaviour>
{
    public ExposedReference<Transform> LinkedTransform;

    // set when the linked character has no matching expression
    public bool error;
    /// <summary>
    /// New sprite switch clips default to one second long.
    /// </summary>
    public override double duration
    {
        get
        {
            return 1d;
        }
    }
    
    public override ClipCaps clipCaps
    {
        get { return ClipCaps.None; }
    }

    // For ink - this is our clip creation code! 
    public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
    {
        // Also sets clipRef so the behaviour can reach back to its clip.
        var playable = ScriptPlayable<SpriteSwitchBehaviour>.Create(graph, template);
        SpriteSwitchBehaviour clone = playable.GetBehaviour();
        clone.LinkedTransform = LinkedTransform.Resolve(graph.GetResolver());
        clone.clipRef = this;

        return playable;
    }
    
    /// <summary>
    /// Sets the animation property of this clip to the editory track when an ink character is assigned
    /// used to test for animation existence.
    /// </summary>
    public void PushLinkedTransform()
    {
        // Needs an active InkMaster and a valid graph; rebuilds the graph once, then gives up
        // silently.
        if (!InkMaster.ActiveInstance)
        {
            InkMaster.FindActiveInstance();
        }
        var graph = InkMaster.ActiveInstance.PlayableDir.playableGraph;
        if (!graph.IsValid())
        {
            InkMaster.ActiveInstance.PlayableDir.RebuildGraph();
            graph = InkMaster.ActiveInstance.PlayableDir.playableGraph;
        }
            
        if (!graph.IsValid())
        {
            return;
        }
        
        // Builds a throwaway playable only to resolve the transform and set error.
        var playable = ScriptPlayable<SpriteSwitchBehaviour>.Create(graph, template);
        SpriteSwitchBehaviour clone = playable.GetBehaviour();
        clone.LinkedTransform = LinkedTransform.Resolve(graph.GetResolver());

        error = clone.CheckAnimationsExist();
    }
}
