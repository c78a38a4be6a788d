/*
 * Plays one-shot sound effects from SFXData sets. Each set hands out its clips in the order given
 * by clipIndexes. SFXPlayer plays them on a pooled AudioSource parented to playerTrans, with the
 * set's volume and a random pitch. The pool only grows: an idle source is reused, otherwise a new
 * one is made from the prefab.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class SFXData
{
    public AudioClip[] Clips;

    [Range(0f, 1f)]
    public float VolumeMultiplier = 1;

    public float MinPitch = 1;
    public float MaxPitch = 1;

    /// <summary>
    /// Play order as indexes into Clips; GetClip needs it non-empty, and ShuffleIndexes needs it at
    /// least as long as Clips.
    /// </summary>
    public int[] clipIndexes;
    public int currentClipIndex = 0;

    public bool HasClips => Clips != null && Clips.Length > 0;

    public AudioClip GetClip()
    {
        AudioClip clip = Clips[clipIndexes[currentClipIndex]];
        // The cursor wraps to 0 after the last entry; with indexes {2,0,1} and cursor 2, Clips[1]
        // is returned and the cursor goes back to 0.
        currentClipIndex = currentClipIndex < clipIndexes.Length - 1 ? currentClipIndex + 1: 0;
        return clip;
    }

    public void ShuffleIndexes()
    {
        if(Clips.Length <= 1)
        {
            return;
        }

        int[] oldClipIndexes = new int[Clips.Length];

        System.Random rng = new System.Random();
        // Fisher–Yates over the first Clips.Length entries: each position from the end swaps with
        // a random one at or before it.
        for(int i = Clips.Length - 1; i > 0; i--)
        {
            int j = rng.Next(i+1);
            int temp = clipIndexes[i];
            clipIndexes[i] = clipIndexes[j];
            clipIndexes[j] = temp;
        }

        // For the edge case that we land on the same clip after shuffling, shuffle again.
        if(oldClipIndexes == clipIndexes)
        {
            ShuffleIndexes();
        }
    }
}

public class SFXPlayer : MonoBehaviour {

    public List<AudioSource> sources;

    [SerializeField] public AudioSource audioSourcePrefab;
    public Transform playerTrans;

    public void Awake()
    {
        if (playerTrans == null)
        {
            playerTrans = transform;
        }
    }

    public void PlaySoundWithDelay(SFXData sfxData, float delay, float volume = 1f, float panning = 0f)
    {
        StartCoroutine(PlaySoundDelayed(sfxData, volume, panning, delay));
    }

    public void PlaySound(SFXData sfxData, float volume = 1f, float panning = 0f, float pitchOffset = 0f)
    {
        AudioClip clip = sfxData.GetClip();
        AudioSource source = FindAudioSource();
        source.volume = volume * sfxData.VolumeMultiplier;
        source.panStereo = panning;
        // The pitch is drawn between MinPitch and MaxPitch, then offset; delayed plays pass no
        // offset.
        source.pitch = Random.Range(sfxData.MinPitch, sfxData.MaxPitch) + pitchOffset;
        source.transform.parent = playerTrans;
        source.transform.localPosition = Vector3.zero;
        source.clip = clip;
        source.Play();
    }

    public AudioSource FindAudioSource()
    {
        for(int i = 0; i < sources.Count; i++){
            if(!sources[i].isPlaying){
                return sources[i];
            }
        }

        AudioSource newSource = Instantiate<AudioSource>(audioSourcePrefab, playerTrans.position, Quaternion.identity, playerTrans);
        sources.Add(newSource);
        return newSource;
    }


    public IEnumerator PlaySoundDelayed(SFXData sfxData, float volume, float panning, float delay)
    {
        // WaitForSeconds counts scaled time, so a zero time scale holds the sound back.
        yield return new WaitForSeconds(delay);
        PlaySound(sfxData, volume, panning);

    }
}
