/*
 * Serves as the base class for minigame scenes. On Start it waits until every view marked for
 * preload is ready, then asks the level flow to reveal the scene. In that callback LoadFinished
 * becomes true, the subclass's BeginGameplay runs, and the play state is told the minigame entry
 * is complete. Update, FixedUpdate and LateUpdate forward to virtual hooks only after that point.
 * Finishing and pausing hand control back through Mgr_PlayState.ExitMinigame, and the bark helpers
 * look lines up in the attached SpreadsheetDialogue and show them through the active Ink master.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


[RequireComponent(typeof(SpreadsheetDialogue))]
public abstract class Scr_MinigameControl : MonoBehaviour
{
  #region Variables  
  /// <summary>
  /// Runs once, inside the reveal callback, right after LoadFinished is set.
  /// </summary>
  protected abstract void BeginGameplay();
  //=================================================
  public delegate void MinigamePaused();
  public event MinigamePaused OnMinigamePause;
  //=================================================
  public delegate void MinigameResume();
  public event MinigameResume OnMinigameResume;
  //=================================================
  private ViewController viewController;
  public ViewController ViewController
  {
    get
    {
      if(viewController == null)
      {
        // Found lazily by its fixed scene path, so the minigame scene must contain
        // SCENE_MASTER_Minigame/Views with a ViewController.
        viewController = GameObject.Find("SCENE_MASTER_Minigame/Views").GetComponent<ViewController>();
      }
      return viewController;
    }
  }
  //=================================================
  private static Scr_MinigameControl instance;
  public static Scr_MinigameControl Instance
  {
    get
    {
      if (instance == null)
      {
        // Falls back to a scene search and only logs when none is found, so callers can still
        // receive null.
        instance = FindObjectOfType<Scr_MinigameControl>();
        if (!instance)
          Debug.Log("Trying to access Minigame Control Instance when none exists");
      }
      return instance;
    }
    set
    {
      instance = value;
    }
  }
  //=================================================
  public Camera[] Cameras;
  //=================================================
  public abstract int NumEndings { get; }
  public abstract void ChooseRandomEnding();
  //=================================================
  public bool LoadFinished { get; private set; }
  [HideInInspector]
  public SpreadsheetDialogue spreadsheetDialogue;
  #endregion
  //=================================================
  public void Awake()
  {
    instance = this;
  }

  public void Start()
  {
    spreadsheetDialogue = GetComponent<SpreadsheetDialogue>();
    // start the coroutine that waits for the views to preload
    if (Application.isPlaying)
    {
      StartCoroutine(ActivateInstance(this));
    }
  }
  //=================================================
  // This coroutine is called when the minigame needs to enter
  // Once this coroutine ends, the narrative will move into the minigame
  private static IEnumerator ActivateInstance(Scr_MinigameControl target)
  {
    // Polls once per frame until all preloaded views report ready.
    while (!target.ViewController.AreAllViewsToPreloadReady())
    {
      yield return null;
    }

    Mgr_LevelFlow.Instance.ReadyToRevealNewScene(() =>
    {

      target.LoadFinished = true;
      target.BeginGameplay();
      Mgr_PlayState.Instance.EnterMinigameComplete();
      // Passes true only when the narrative is not meant to stay visible behind the minigame.
      LayerEffectRenderer.AllowOnlyMinigames(!Helper_Ink.leaveNarrativeVisible);

    });
  }
  //=================================================
  #region Public exitting/pauseing/resuming functions
  public void FinishMinigame(int choice = -1)
  {
    // Out-of-range endings fall back to 0. With NumEndings 3, a choice of 3 gives 4 > 3, so 0 is
    // used. The default of -1 gives 0, which is not greater, so -1 is passed on.
    if(choice + 1 > NumEndings)
    {
      choice = 0;
    }
    Mgr_PlayState.Instance.ExitMinigame(true, choice);
    LayerEffectRenderer.AllowOnlyMinigames(false);
  }

  public void PauseMinigame()
  {
    if (OnMinigamePause != null )
    {
      OnMinigamePause();      
    }
      // Leaves the minigame without finishing it, so no ending is passed.
      Mgr_PlayState.Instance.ExitMinigame(false, -1);
  }

  public virtual void ResumeMinigame()
  {
    // Turns every camera listed in Cameras back on, then lets subscribers restore their own state.
    for (int i = 0; i < Cameras.Length; i++)
    {
      Debug.Log("turn on camera" + Cameras[i].name);
      Cameras[i].enabled = true;
    }

      if (OnMinigameResume != null)
    {
      OnMinigameResume();
    }
  }
  #endregion
  //=================================================
  #region Drivers for Update, FixedUpdate, and LateUpdate
  private void Update()
  {
    // Subclass hooks do not run until the reveal callback has set LoadFinished.
    if (LoadFinished)
      MinigameUpdate();
  }

  protected virtual void MinigameUpdate()
  {
  }

  private void FixedUpdate()
  {
    if (LoadFinished)
      MinigameFixedUpdate();
  }

  protected virtual void MinigameFixedUpdate()
  {

  }

  private void LateUpdate()
  {
    if (LoadFinished)
      MinigameLateUpdate();
  }

  protected virtual void MinigameLateUpdate()
  {

  }
  #endregion
  //=================================================
  // Dialogue Functions below -----------------------
  //=================================================
  #region Ink Functions

  public void AdvanceInkDialogue()
  {
    InkMaster.ActiveInstance.InputTrigger();
  }

  private string tempSpeaker;
  private string tempContent;

  /// <summary>
  /// call a bark, using the spreadsheet dialogue dump 
  /// of whatever database is attached to this object to get the reference for the id you pass
  /// </summary>
  /// <param name="id">id of database line</param>
  public void CallBark(string id)
  {
    if (spreadsheetDialogue == null)
    {
      // When Start has not filled the field yet, the first SpreadsheetDialogue in the scene is
      // used.
      spreadsheetDialogue = (SpreadsheetDialogue)FindObjectOfType(typeof(SpreadsheetDialogue));
    }

    tempSpeaker = spreadsheetDialogue.GetSpeaker(id);

    tempContent = spreadsheetDialogue.GetContent(id);

    // For non-English languages the content is replaced by the translation from the "MG" table,
    // while the speaker name still comes from the spreadsheet.
    if (Mgr_Settings.Language != LocalisationManager.Language.en)
    {
      tempContent = LocalisationManager.TranslateDialogue(id, "MG");
    }

    CallBark(tempSpeaker, tempContent);
  }

  /// <summary>
  /// use ink's system of barking to show a bark of whatever kind this database line is
  /// </summary>
  /// <param name="speaker">string naming the speaker</param>
  /// <param name="content">the actual content of the bark</param>
  public void CallBark(string speaker, string content)
  {
    // In a minigame scene loaded on its own there is no Ink master, so the bark is only logged.
    if (InkMaster.ActiveInstance == null)
    {
      PrettyPrint.pprint(
        "SHOW MINIGAME BARK: " + speaker + " " + content + " (inkmaster is null in isolated scene)",
        null, "#f0cafc", true, false, false, true, LogLevel.Debug);
      return;
    }

    InkMaster.ActiveInstance.DisplayDatabaseDialogue(speaker, content);
  }

  /// <summary>
  /// hides the current bark
  /// </summary>
  public void WipeBark()
  {

    if(InkMaster.ActiveInstance != null)
      InkMaster.ActiveInstance.WipeSpeech();
  }
  #endregion




}
