/*
 * When enabled, fills a one-second mono 44.1 kHz clip with a 441 Hz sine through a PCM reader
 * callback and passes it to SavWav.Save under the haptics test scene folder.
 */
using UnityEngine;

public class HapticAudioClipGenerator : MonoBehaviour
{
    const string filename = "testClip";
    const float clipLength = 1;
    const int clipFreq = 44100;
    const int channels = 1;
    int p;



    private float GenerationFunc(int s, float t)
    {
        return Mathf.Sin(t * 441 * Mathf.PI * 2);
    }

    private void RawGenerationFunc(float[] data)
    {
        Debug.Log("GENERATION CALL");

        for (int i = 0; i < data.Length; i++)
        {
            // p counts samples across callback calls, so t keeps rising between chunks, and
            // OnEnable resets p to zero first.
            float t = (float)p / clipFreq;
            data[i] = GenerationFunc(p, t);
            p++;
        }
        Debug.Log(p);
    }

    private void OnEnable ()
    {
        Debug.Log("about to create clip...");
        p = 0;
        AudioClip myClip = AudioClip.Create(filename, Mathf.RoundToInt(clipFreq * clipLength), channels, clipFreq, false, RawGenerationFunc);
        Debug.Log("clip created.");
        SavWav.Save("__SCENES/TestScenes/Haptics/HapticGenerator/" + filename, myClip);
        Debug.Log("saved!");
    }
}
