/*
 * Each frame, starts a fade-in on an AudioCtrl when a clip's weight becomes non-zero and a
 * fade-out when it returns to zero. Each input's played flag makes each of these edges fire once.
 * Clips marked persistent are redirected by the bound controller's name to the matching controller
 * on the persistent audio manager.
 */
using UnityEngine;
using UnityEngine.Playables;

public class AudioCtrlMixerBehaviour : PlayableBehaviour
{
    public override void ProcessFrame(Playable playable, FrameData info, object playerData)
    {
        AudioCtrl audioCtrl = playerData as AudioCtrl;
        AudioCtrl persistantCtrl = null;
        if (!audioCtrl)
        {
            return;
        }
        // The lookup is skipped when the binding is the persistent controller itself or no
        // persistent manager exists, which leaves persistantCtrl null.
        if(audioCtrl.name != "AudioPersitant" && Mgr_AudioPersistant.Instance != null)
        {
            persistantCtrl = GetPersistantTrackBinding(audioCtrl);
        }
        int inputCount = playable.GetInputCount();
        for (int i = 0; i < inputCount; i++)
        {
            float inputWeight = playable.GetInputWeight(i);
            // Every input is cast to the AudioCtrlBehaviour playable type, so each input on this
            // track must come from AudioCtrlClip.
            ScriptPlayable<AudioCtrlBehaviour> inputPlayable = (ScriptPlayable<AudioCtrlBehaviour>)playable.GetInput(i);
            AudioCtrlBehaviour input = inputPlayable.GetBehaviour();

            // Fade-outs run without a play-mode check and always target the bound controller, even
            // for persistent clips.
            if (inputWeight == 0 && input != null && input.played)
            {
                audioCtrl.FadeOutClip(input.audioClip, input.fadeOutDuration, input.fadeOutCurve);

                input.played = false;
            }
            // Fade-ins only happen while the application is playing. Outside play mode, played
            // never becomes true.
            if ((inputWeight != 0 && !input.played) && Application.isPlaying)
            {
                input.played = true;

                AudioCtrl target = audioCtrl;

                if (input.persistant)
                {
                    // persistantCtrl is null when no persistent manager exists or when bound to the
                    // persistent controller itself; the bound controller is used then.
                    if (persistantCtrl != null)
                    {
                        target = persistantCtrl;
                    }
                    if (input.loop)
                    {
                        Debug.LogError("persistant audio should not loop");
                        // loop is cleared on the behaviour itself, so later fade-ins of this
                        // playable also start without looping.
                        input.loop = false;
                    }
                }
                target.FadeInClip(input.audioClip, input.fadeInDuration, input.fadeInCurve, input.loop, input.fadeToVolume);
            }
        }
    }

    /// <summary>
    /// Matches the exact GameObject name. For example, a binding named "MusicCtrl 2" returns
    /// mainMusicCtrl2. Any other name returns the binding unchanged, so a persistent clip then
    /// plays on its own controller.
    /// </summary>
    public AudioCtrl GetPersistantTrackBinding(AudioCtrl oldBinding)
    {
        switch (oldBinding.name)
        {
            case "MusicCtrl 1":
                return Mgr_AudioPersistant.Instance.mainMusicCtrl1;

            case "MusicCtrl 2":
                return Mgr_AudioPersistant.Instance.mainMusicCtrl2;

            case "AmbienceCtrl 1":
                return Mgr_AudioPersistant.Instance.mainAmbienceCtrl1;

            case "AmbienceCtrl 2":
                return Mgr_AudioPersistant.Instance.mainAmbienceCtrl2;
        }

        return oldBinding;
    }
}
