/*
 * Timeline clip asset that points at a View for the shot-switch track; each playable it creates is
 * built from template and gets the View resolved from the scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;


[System.Serializable]
public class CAM_ShotSwitchClip : PlayableAsset, ITimelineClipAsset
{
   public ExposedReference<View> View;
   public CAM_ShotSwitchBehaviour template = new CAM_ShotSwitchBehaviour ();

   public HashSet<string> awaitingCKnotSpeakers = new HashSet<string>();

   public override double duration
   {
      get
      {
         return 1;
      }
   }

   /// <summary>
   /// Blending lets clips overlap, and the overlap weights are what the mixer uses to decide which
   /// views are visible.
   /// </summary>
   public ClipCaps clipCaps
   {
      get { return ClipCaps.Blending; }
   }

   public override Playable CreatePlayable (PlayableGraph graph, GameObject owner)
   {
      var playable = ScriptPlayable<CAM_ShotSwitchBehaviour>.Create (graph, template);
      CAM_ShotSwitchBehaviour clone = playable.GetBehaviour ();
      // The View is an ExposedReference, so it is resolved through the graph's resolver onto the
      // new behaviour for each playable.
      clone.View = View.Resolve(graph.GetResolver());
      return playable;
   }
}
