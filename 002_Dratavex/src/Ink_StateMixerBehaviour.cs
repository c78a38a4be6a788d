using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.Playables;
using UnityEngine.Rendering;
using UnityEngine.Timeline;

/// <summary>
/// Mixer that starts each story line once as its clip gains weight and clears the scrub state when
/// the playhead leaves all clips in the editor.
/// </summary>
public class Ink_StateMixerBehaviour : PlayableBehaviour
{
    private int fps = 60;
    
    private TimelineClip currentClip;

    private PlayableDirector director;
    bool cleared = true;
    
    bool IsCalledFromClipList(Ink_StateBehaviour input)
    {
        return input.xTag == InkMaster.ActiveInstance.ClipList.CurrentTag;
    }
    
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        var detectedClip = false;
        //////////////////////
        // -- LOGIC BLOCK detect and advance to new clip
        var binding = playerData as GameObject;
        if (!binding) return;

        // Time of the root playable, not of this mixer.
        var time = playable.GetGraph().GetRootPlayable(0).GetTime();

        int inputCount = playable.GetInputCount();
        for (var i = 0; i < inputCount; i++)
        {
            var inputWeight = playable.GetInputWeight(i);
            var inputPlayable = (ScriptPlayable<Ink_StateBehaviour>)playable.GetInput(i);
            var input = inputPlayable.GetBehaviour();

            // If we're no longer playing this clip, mark it for next play through.
            if (inputWeight == 0f)
            {
                if (input.played)
                {
                    input.played = false;
                    
                    // Outside play mode the title card is hidden here, since nothing else clears
                    // it while scrubbing.
                    if (input.speaker == "TITLECARD" && !Application.isPlaying)
                    {
                        Mgr_PlayState.Instance.HideTitlecard(input.TitlecardObj);
                    }
                }
                
                continue;
            }

            if (inputWeight > 0f)
            {
                detectedClip = true;
            }
            // new clip means fresh state!
            
            if (inputWeight > 0f && !input.played)
            {
                cleared = false;
                
                // set debug stuff even if we aren't actually playing this clip
                if (Mgr_DebugTools.LineID != input.voTag && Mgr_DebugTools.Instance != null)
                {
                    Mgr_DebugTools.LineID = input.voTag;
                }

                // we don't actually want to play clips if the application is really editor
                if (Application.isPlaying)
                {
                    
                    // VO is skipped while time travelling, when VO is off in settings, and for
                    // SCENE clips.
                    if (Mgr_Settings.PlayVO && !Mgr_PlayState.IsTimeTravelling() && input.speaker != "SCENE")
                    {
                        // vo handling is delegated to the master
                        input.SetupVO();
                    }

                    // Only the clip the clip list expects is marked played; another non-scene clip
                    // ends the rest of the queue instead.
                    if (IsCalledFromClipList(input))
                    {
                        input.played = true;
                        

                        // override whether the master should advance from the clip
                        // OR whether the behavior should handle auto advancing
                        InkMaster.ActiveInstance.AdvanceFromClipDuration = input.advanceFromClipDuration;

                        if (input.speaker == "TITLECARD")
                        {
                            Mgr_PlayState.Instance.ShowTitlecard(input.TitlecardObj);
                        }
                    }
                    else if (!input.sceneClip)
                    {
                        // mark the rest of the queue to be ignored...
                        InkMaster.ActiveInstance.ClipList.ForceClipEnd();
                    }
                }
            }
        }

        // wipeScrub does the logic to check if we're playing of the editor or not
        if (!detectedClip && !Application.isPlaying && !cleared)
        {
            cleared = cleared = true;
            if (InkMaster.ActiveInstance == null)
            {
                InkMaster.FindActiveInstance();
            }

            InkMaster.ActiveInstance.WipeScrub();
        }
    }
}
