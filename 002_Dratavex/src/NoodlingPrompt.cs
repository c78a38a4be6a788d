/*
 * Plays feedback for a noodle action. It starts the linked effect if there is one, sends a gamepad
 * feedback pattern, and plays one tuning clip through the audio source. In sequential mode the
 * clips go back and forth across the array; otherwise a random clip is picked each time.
 */
using UnityEngine;

public class NoodlingPrompt : MonoBehaviour
{
    public NoodlingEffect noodlingEffect;
    public AudioClip[] tuningClips;
    public AudioSource source;
    public GameObject ButtonFace;

    public bool sequential = true;
    public bool playSounds = true;
    public float volume = 1f;

    public int clipIndex;
    private int direction = 1;
    private void Start()
    {
        // Each Start resets the sequence to the first clip, while direction keeps its current
        // value.
        clipIndex = 0;
    }

    public void Noodle()
    {
        if (noodlingEffect != null)
        {
            noodlingEffect.StartAnimation();
        }

        Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsChangeTab);
        Scr_GamepadManager.Instance.PlayGamepadFeedback(Scr_GamepadManager.SettingsChangeTab);
        if (playSounds && tuningClips != null && tuningClips.Length >= 1)
        {
            AudioClip clipToUse;

            if (sequential)
            {
                // With a single clip, sequential mode always plays index 0, because the index only
                // moves when there are two or more clips.
                clipToUse = tuningClips[clipIndex];
            }
            else
            {
                clipToUse = tuningClips[Random.Range(0, tuningClips.Length)];
            }

            source.PlayOneShot(clipToUse, volume);
            // The index bounces off each end without repeating the end clip. With 3 clips the
            // order is 0, 1, 2, 1, 0, 1, 2.
            if (sequential && tuningClips.Length >= 2)
            {
                clipIndex += direction;

                if (clipIndex >= tuningClips.Length)
                {
                    direction = -1;
                    clipIndex = tuningClips.Length - 2;
                }
                else if (clipIndex < 0)
                {
                    direction = 1;
                    clipIndex = 1;
                }
            }
        }
    }
}
