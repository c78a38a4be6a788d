/*
 * Each frame, turns the weights of the shot-switch clips into shot changes on the ViewController
 * found on the "Views" object. It works in passes over the inputs: reset every input's View and
 * note whether the controller had it active, merge the weights into each View's blend, then end
 * shots that lost all weight and begin shots that gained some. When any View's active state
 * differs before and after those passes, it raises OnShotChanged and keeps loaded only the first
 * weighted view and the view of the input after it, unloading the rest.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using System;

// A behaviour that is attached to a playable
public class CAM_ShotSwitchMixerBehaviour : PlayableBehaviour
{
    /// <summary>
    /// Static, so subscribers hear shot changes from every mixer of this type; it fires at most
    /// once per frame, only when some View's active state changed.
    /// </summary>
    public delegate void ShotChangedAction();
    public static event ShotChangedAction OnShotChanged;

   ViewController trackBinding;

   // NOTE: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
   public override void ProcessFrame(Playable playable, FrameData info, object playerData)
   {
      // Bind the script in the right place
      if (!trackBinding)
      {
         // Looked up by name until found, then cached; Unity's null check on the component means a
         // destroyed controller is looked up again.
         trackBinding = GameObject.Find("Views").GetComponent<ViewController>();
      }

      
      int inputCount = playable.GetInputCount ();
      // Snapshot of the controller's active state per input, taken before any ShotBegin or ShotEnd
      // call, so the later pass can tell whether this frame changed anything.
      bool[] visibilityBeforeApply = new bool[inputCount];

      // All Views are reset before any weight is applied, because several inputs can share one
      // View and the next pass accumulates into it.
      for (int i = 0; i < inputCount; i++)
      {
         ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
         CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour ();

         if(input.View)
         {
            input.View.currentBlend = 0;
            input.View.timelineControlledView = true;
            input.View.visibleThisFrame = false;
            visibilityBeforeApply[i] = (trackBinding.ShotIsActive(input.View));
         }
      }

      for (int i = 0; i < inputCount; i++)
      {
         float inputWeight = playable.GetInputWeight(i);
         ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
         CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour ();

         if(input.View)
         {
            // Taking the maximum merges clips on the same View: weights 0.3 and 0.7 on one View
            // give currentBlend 0.7, and any weight above zero makes it visible.
            input.View.currentBlend = Mathf.Max(input.View.currentBlend, inputWeight);
            if(input.View.currentBlend != 0)
            {
               input.View.visibleThisFrame = true;
            }
         }
      }

      for (int i = 0; i < inputCount; i++)
      {
         ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
         CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour ();

         if(input.View)
         {
            // A View with no weight this frame that the controller still has active is ended.
            if(!input.View.visibleThisFrame && trackBinding.ShotIsActive(input.View))
            {
                trackBinding.ShotEnd(input.View);
            }
            else
            {
                // Skipped when it has no weight and is not active, or has weight and is already
                // active, so ShotBegin runs only on the frame a View gains weight.
                if(!input.View.visibleThisFrame || trackBinding.ShotIsActive(input.View))
                {
                    continue;
                }

                else
                {
                    // In play mode the view's GameObject name and the clip's shotId, which the
                    // track copies from the clip's display name, are recorded for the debug tools.
                    if(Application.isPlaying && Mgr_DebugTools.Instance != null)
                    {   
                        Mgr_DebugTools.ViewName = input.View.transform.gameObject.name;
                        Mgr_DebugTools.ShotName = input.shotId;
                    }
                    // The sway multipliers come from this clip's behaviour, so the clip that
                    // starts the shot sets its sway.
                    trackBinding.ShotBegin(input.View, input.swayDistanceMultiplier, input.swaySpeedMultiplier);
                }
            }
         }
      }

      bool visibilityWasChanged = false;
      for (int i = 0; i < inputCount; i++)
      {
         ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
         CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour ();
         if(input.View)
         {
            bool visibilityAfterApply = trackBinding.ShotIsActive(input.View);
            // A change in either direction on any input is enough to trigger the reload step
            // below.
            if(visibilityBeforeApply[i] != visibilityAfterApply)
            {
               visibilityWasChanged = true;
            }
         }
      }

      if(visibilityWasChanged)
      {
        OnShotChanged?.Invoke();

        HashSet<View> viewsActiveAtThisMoment = new HashSet<View>();
        bool alreadyFoundActiveBlend = false;
        // Picks the first input with weight above zero, then the next input that has a View
        // whatever its weight. With weight only on input 1 of inputs 0 to 3, the views of inputs 1
        // and 2 are kept; with no weighted input the set stays empty and every View is unloaded.
        for (int i = 0; i < inputCount; i++)
        {
            ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
            CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour();

            if (input.View)
            {
                if(alreadyFoundActiveBlend)
                {
                    //add the view that follows the first contributing playable, then stop
                    viewsActiveAtThisMoment.Add(input.View);
                    break;
                }

                else if (playable.GetInputWeight(i) > 0)
                {
                    //add the first contributing playable
                    viewsActiveAtThisMoment.Add(input.View);

                    if(!alreadyFoundActiveBlend)
                    {
                        alreadyFoundActiveBlend = true;
                    }
                }
            }
        }

        for (int i = 0; i < inputCount; i++)
        {
            ScriptPlayable<CAM_ShotSwitchBehaviour> inputPlayable = (ScriptPlayable<CAM_ShotSwitchBehaviour>)playable.GetInput(i);
            CAM_ShotSwitchBehaviour input = inputPlayable.GetBehaviour();

            // Views shared with a kept input are not unloaded even if another input also names
            // them.
            if (input.View && !viewsActiveAtThisMoment.Contains(input.View))
            {
                input.View.UnloadView();
            }
        }

        // Preloading runs after the unloads, once per distinct kept View.
        foreach(View activeView in viewsActiveAtThisMoment)
        {
            activeView.PreloadView();
        }
        
      }


   }
}
