/*
 * Plays voice lines as timelines whose Rhubarb tracks animate the speakers' mouth sprites.
 * PlayLipSynch splits the speaker string, loads the timeline into the director and finds a
 * RhubarbSprite for each speaker under the current view's FinalContents. The setter then binds
 * those sprites to the tracks in order, and playback starts while the audio fades in from silence.
 * InterruptVO fades out quickly and stops the director, and the play state's pause events pause
 * and resume it.
 */
using FriendlyMonster.RhubarbTimeline;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

public class Scr_LipSynch : MonoBehaviour
{
  private static Scr_LipSynch instance;
  public static Scr_LipSynch Instance
  {
    get
    {
      if (instance == null)
      {
        // Looks up the object named LipSynchCtrl when Awake has not yet stored the instance.
        instance = GameObject.Find("LipSynchCtrl").GetComponent<Scr_LipSynch>();
      }
      return instance;
    }
  }

  public PlayableDirector playableDir;

  public List<TimelineAsset> lipsyncTimelines;

  public string[] currentSpeakers;

  private RhubarbSprite[] currentSpeakerTargets;
  public RhubarbSprite[] CurrentSpeakerTargets
  {
    get { return currentSpeakerTargets; }
    set
    {
      currentSpeakerTargets = value;
      // The line's Rhubarb tracks drive the speakers' mouths, the first track the first mouth
      // found, and so on.
      int i = 0;
      foreach (TrackAsset track in (playableDir.playableAsset as TimelineAsset).GetOutputTracks())
      {
        // When there are more Rhubarb tracks than targets, the extra tracks keep their old
        // binding. A null target array binds nothing.
        if (track is RhubarbPlayableTrack && value != null && i < value.Length)
          playableDir.SetGenericBinding(track, value[i++]);
      }
    }
  }

  public AnimationCurve fadeCurve;

  private AudioSource audioSource;

  private IEnumerator interruptCoroutine;

  private void Awake()
  {
    playableDir = GetComponent<PlayableDirector>();
    instance = this;
    audioSource = GetComponent<AudioSource>();
  }

  private void Start()
  {
    Mgr_PlayState.Instance.onPause += OnPause;
    Mgr_PlayState.Instance.onUnPause += OnUnPause;
  }
  private void OnDestroy()
  {
    if(Mgr_PlayState.Instance != null)
    {
      Mgr_PlayState.Instance.onPause -= OnPause;
      Mgr_PlayState.Instance.onUnPause -= OnUnPause;
    }
    
  }


  public void PlayLipSynch(TimelineAsset tlAsset, string speaker)
  {
    // For example, "Anna&Ben" becomes two speakers. Any spaces around the names are trimmed later,
    // when each one is looked up.
    currentSpeakers = speaker.Split('&');

    playableDir.playableAsset = tlAsset;
    CurrentSpeakerTargets = GetSpeakerTarget(currentSpeakers);
    if(audioSource == null)
    {
      audioSource = this.GetComponent<AudioSource>();
    }
    // The volume is zeroed before and after Play so the first frames of the line start silent,
    // ahead of the fade-in.
    audioSource.volume = 0f;
    playableDir.Play();
    audioSource.volume = 0f;
    // A running interrupt fade-out is stopped here. Otherwise it would keep pushing the volume
    // toward 0 while the new fade-in raises it.
    if (interruptCoroutine != null)
    {
      StopCoroutine(interruptCoroutine);
    }
    StartCoroutine(FadeAudio(0f, 0.2f, 1f));

  }

  public void InterruptVO()
  {
    interruptCoroutine = FadeAudio(1f, 0.06f, 0f);
    StartCoroutine(interruptCoroutine);
    playableDir.Stop();

  }

  public void OnPause()
  {
    playableDir.Pause();
  }

  public void OnUnPause()
  {
    playableDir.Resume();
  }

  private IEnumerator FadeAudio(float startVol, float fadeDuration, float endVol)
  {
    float routineTime = 0f;
    float fractionComplete = 0f;
    float curveValue = 0f;

    // The elapsed fraction is mapped through fadeCurve before lerping, so the curve sets the shape
    // of the fade. At 60 fps a 0.2 s fade takes about 12 frames. The loop exits before the
    // fraction reaches 1, so the end volume is set explicitly afterward.
    while(routineTime < fadeDuration)
    {
      fractionComplete = routineTime / fadeDuration;
      curveValue = fadeCurve.Evaluate(fractionComplete);
      audioSource.volume = Mathf.Lerp(startVol, endVol, curveValue);

      routineTime += Time.deltaTime;

      yield return null;
    }

    audioSource.volume = endVol;

  }

  public RhubarbSprite[] GetSpeakerTarget(string[] targetNames)
  {
    List<RhubarbSprite> targetObjs = new List<RhubarbSprite>();

    //find the final contents of the current view

    Transform finalContents = ViewController.CurrentView.transform.Find("FinalContents");
    if (finalContents == null)
    {
      Debug.LogError("No final contents");
      // With no FinalContents, null is returned; the CurrentSpeakerTargets setter then binds
      // nothing.
      return null;
    }

    foreach (string targetName in targetNames)
    {

      Transform character = finalContents.transform.Find(targetName.Trim());

      if (character == null)
      {
        string targetNameLower = targetName.Trim().ToLower();
        
        // Retries with title case, so "ANNA" or "anna" becomes "Anna".
        targetNameLower = new System.Globalization.CultureInfo("en-US", false).TextInfo.ToTitleCase(targetNameLower);

        character = finalContents.transform.Find(targetNameLower);

        // can't find targetName
        if (character == null)
        { 
          // there could be more than one mouth, in which case search though all children
          RhubarbSprite[] possibleMouths = finalContents.GetComponentsInChildren<RhubarbSprite>();
          foreach (RhubarbSprite potentialMouthObj in possibleMouths)
          {
            if ((potentialMouthObj.gameObject.name).Contains(targetNameLower))
            {
              targetObjs.Add(potentialMouthObj);
            }
          }
      
        }
      }

      if ((character != null))
      {
        RhubarbSprite targetGO = character.GetComponent<RhubarbSprite>();

        // A child found by name but with no RhubarbSprite is logged and skipped; the search does
        // not fall back to the contains-match.
        if (targetGO == null)
        {
          Debug.LogError("rhubarb sprite is STILL NULL");
          continue;
        }

        targetObjs.Add(targetGO);
      }
    }

    return targetObjs.ToArray();
  }
}
