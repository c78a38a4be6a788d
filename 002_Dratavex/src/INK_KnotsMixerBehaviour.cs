using UnityEngine;
using UnityEngine.Playables;

// A behaviour that is attached to a playable
public class INK_KnotsMixerBehaviour : PlayableBehaviour
{
    // NOTE: This function is called at runtime and edit time.  Keep that in mind when setting the values of properties.
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
      int inputCount = playable.GetInputCount ();

      for (int i = 0; i < inputCount; i++)
      {
        float inputWeight = playable.GetInputWeight(i);

        ScriptPlayable<INK_KnotsBehaviour> inputPlayable = (ScriptPlayable<INK_KnotsBehaviour>)playable.GetInput(i);
        INK_KnotsBehaviour input = inputPlayable.GetBehaviour ();

        // Reports the knot once each time its clip becomes fully weighted.
        if(inputWeight == 1 && !input.namePushed)
        {
          if (Application.isPlaying && Mgr_DebugTools.Instance != null)
            Mgr_DebugTools.KnotName = input.knotName;
          input.namePushed = true;
        }
        else if(inputWeight != 1 && input.namePushed)
        {
          input.namePushed = false;
        }
      }
    }
}
