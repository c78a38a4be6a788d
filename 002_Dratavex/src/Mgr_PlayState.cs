using System;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The game's play state: pause, dialogue type, choices, time travel, knot entry, minigames,
/// interstitials and titlecards. Lives on the persistent manager rig.
/// </summary>
public class Mgr_PlayState : MonoBehaviour
{
	#region VARIABLES: INSTANCING
	private static Mgr_PlayState instance;
	public static Mgr_PlayState Instance
	{
		get
		{
			if (instance == null)
			{
				instance = FindObjectOfType<Mgr_PlayState>();
			}
			return instance;
		}
	}
	#endregion

	#region VARIABLES
	public enum GameStates { Playing, Paused, InMinigame, SocialMediaPaused }
	public enum DialogueTypes { Regular, Phone, SocialMedia }
	public enum TimeTravelStates { None, RWND, FFWD }

	public GameStates GameState = GameStates.Playing;
	public DialogueTypes DialogueType = DialogueTypes.Regular;
	public TimeTravelStates TimeTravelState = TimeTravelStates.None;

	// Set by Mgr_LevelFlow when a scene is loaded at a knot, read by InkMaster.
	public static string KnotTarget;
	public static bool EnterAtKnot;

	public bool ContinueToChoice;
	public bool InputComplete;
	public bool WaitingForTitlecard;

	private bool waitingForChoice;
	/// <summary>
	/// Reaching a choice ends a skip to the next choice; leaving it ends the stop there.
	/// </summary>
	public bool WaitingForChoice
	{
		get { return waitingForChoice; }
		set
		{
			waitingForChoice = value;
			if (value && ContinueToChoice)
			{
				ContinueToChoice = false;
				TimeTravelState = TimeTravelStates.None;
			}
			else if (!value && GameState == GameStates.Paused)
			{
				GameState = GameStates.Playing;
			}
		}
	}

	private bool paused;
	private string minigameScene;
	private GameObject currentTitlecard;

	public delegate void OnPause();
	public delegate void OnUnPause();
	public event OnPause onPause;
	public event OnUnPause onUnPause;

	public delegate void MinigameEvent();
	public static event MinigameEvent onStartMinigame;
	public static event MinigameEvent onExitMinigame;

	public delegate void InterstitialEvent(bool start, double duration);
	public static event InterstitialEvent triggerInterstitial;
	#endregion

	#region UNITY EVENT FUNCS
	private void Awake()
	{
		if (instance == null)
		{
			instance = this;
		}
		else if (instance != this)
		{
			Destroy(gameObject);
		}
	}
	#endregion

	#region PAUSE
	public static bool IsPaused()
	{
		return Instance != null && Instance.paused;
	}

	public void CallPause()
	{
		if (paused) return;
		paused = true;
		if (onPause != null) onPause();
		PausePanelCtrl pausePanel = FindObjectOfType<PausePanelCtrl>();
		if (pausePanel != null) pausePanel.Show();
	}

	public void CallUnPause()
	{
		if (!paused) return;
		paused = false;
		if (onUnPause != null) onUnPause();
	}

	/// <summary>
	/// A story scene has been loaded: the regular dialogue flow starts over.
	/// </summary>
	public void EnterPlayState()
	{
		GameState = GameStates.Playing;
		DialogueType = DialogueTypes.Regular;
		TimeTravelState = TimeTravelStates.None;
		ContinueToChoice = false;
		InputComplete = false;
		WaitingForTitlecard = false;
		WaitingForChoice = false;
	}

	/// <summary>
	/// Clears the play state and the staged save before a new game.
	/// </summary>
	public static void NewGameReset()
	{
		KnotTarget = null;
		EnterAtKnot = false;
		Mgr_Saves.saveData = null;
		if (Instance != null)
		{
			Instance.paused = false;
			Instance.minigameScene = null;
			Instance.EnterPlayState();
		}
	}
	#endregion

	#region DIALOGUE
	public static DialogueTypes GetDialogueTypeFromString(string s)
	{
		DialogueTypes type;
		if (!string.IsNullOrEmpty(s) && Enum.TryParse(s.Trim(), true, out type)) return type;
		return DialogueTypes.Regular;
	}

	public static void EnterRegularPassage()
	{
		if (Instance != null) Instance.DialogueType = DialogueTypes.Regular;
	}

	public static void EnterPhonePassage()
	{
		if (Instance != null) Instance.DialogueType = DialogueTypes.Phone;
	}

	public static void EnterSMPassage()
	{
		if (Instance != null) Instance.DialogueType = DialogueTypes.SocialMedia;
	}

	public static bool InPhone()
	{
		return Instance != null && Instance.DialogueType == DialogueTypes.Phone;
	}
	#endregion

	#region CHOICES AND TIME TRAVEL
	public static bool IsLookingForNextChoice()
	{
		return Instance != null && Instance.ContinueToChoice;
	}

	public static bool IsTimeTravelling()
	{
		return Instance != null && Instance.TimeTravelState != TimeTravelStates.None;
	}

	/// <summary>
	/// Skips ahead through the story until the next choice.
	/// </summary>
	public void CallNextChoice()
	{
		if (WaitingForChoice || InkMaster.ActiveInstance == null) return;
		ContinueToChoice = true;
		TimeTravelState = TimeTravelStates.FFWD;
		InkMaster.ActiveInstance.Continue();
	}

	/// <summary>
	/// Rewinds the story to the last choice.
	/// </summary>
	public void CallLastChoice()
	{
		if (InkMaster.ActiveInstance == null) return;
		ContinueToChoice = false;
		TimeTravelState = TimeTravelStates.RWND;
		Scr_RewindSystem.ActiveInstance.JumpToLastChoice();
		TimeTravelState = TimeTravelStates.None;
	}
	#endregion

	#region MINIGAMES
	/// <summary>
	/// Starts the minigame scene over the story, or resumes the one left paused.
	/// </summary>
	public void EnterMinigame(string id, bool resume)
	{
		GameState = GameStates.InMinigame;
		if (InkMaster.ActiveInstance != null) InkMaster.ActiveInstance.WipeSpeech(true);
		if (onStartMinigame != null) onStartMinigame();
		if (resume && Scr_MinigameControl.Instance != null)
		{
			Scr_InputMaster.Instance.EnableMap("Minigames", true);
			Scr_MinigameControl.Instance.ResumeMinigame();
			return;
		}
		minigameScene = id;
		SceneManager.LoadSceneAsync(id, LoadSceneMode.Additive);
	}

	/// <summary>
	/// The minigame has begun its gameplay: input goes to it.
	/// </summary>
	public void EnterMinigameComplete()
	{
		Scr_InputMaster.Instance.EnableMap("Minigames", true);
	}

	/// <summary>
	/// Back to the story. A finished minigame is unloaded and its result picks the story's
	/// choice; a paused one stays loaded for MINIGAME RESUME.
	/// </summary>
	public void ExitMinigame(bool finished, int choice = -1)
	{
		GameState = GameStates.Playing;
		if (finished)
		{
			UnloadMinigame();
		}
		else if (Scr_MinigameControl.Instance != null)
		{
			foreach (Camera cam in Scr_MinigameControl.Instance.Cameras) cam.enabled = false;
		}
		Scr_InputMaster.Instance.EnableMap("Dialogue", true);
		if (onExitMinigame != null) onExitMinigame();

		InkMaster inkMaster = InkMaster.ActiveInstance;
		if (inkMaster == null) return;
		inkMaster.Continue();
		if (choice >= 0 && WaitingForChoice && choice < inkMaster.InkStory.currentChoices.Count)
		{
			inkMaster.FinishChoices(choice);
		}
	}

	/// <summary>
	/// Leaves the minigame without going on in the story (a debug jump elsewhere).
	/// </summary>
	public static void AbortMinigame()
	{
		if (Instance == null) return;
		Instance.GameState = GameStates.Playing;
		Instance.UnloadMinigame();
		if (onExitMinigame != null) onExitMinigame();
	}

	private void UnloadMinigame()
	{
		Scr_MinigameControl.Instance = null;
		if (string.IsNullOrEmpty(minigameScene)) return;
		if (SceneManager.GetSceneByName(minigameScene).isLoaded)
		{
			SceneManager.UnloadSceneAsync(minigameScene);
		}
		minigameScene = null;
	}
	#endregion

	#region INTERSTITIALS AND TITLECARDS
	public static void StartInterstitial(double duration)
	{
		if (triggerInterstitial != null) triggerInterstitial(true, duration);
	}

	public static void EndInterstitial()
	{
		if (triggerInterstitial != null) triggerInterstitial(false, 0);
	}

	public void SkipInt()
	{
		InkMaster inkMaster = InkMaster.ActiveInstance;
		if (inkMaster != null && inkMaster.PlayingInterstitial)
		{
			inkMaster.ClipList.SkipInterstitial();
		}
	}

	/// <summary>
	/// Shows the titlecard; after its time on screen it goes, or waits for its prompt.
	/// </summary>
	public void ShowTitlecard(GameObject titlecardObj)
	{
		if (titlecardObj == null) return;
		currentTitlecard = titlecardObj;
		Titlecard titlecard = titlecardObj.GetComponent<Titlecard>();
		titlecard.Appear();
		StartCoroutine(HoldTitlecard(titlecard));
	}

	private System.Collections.IEnumerator HoldTitlecard(Titlecard titlecard)
	{
		yield return new Dratavex.PausableWaitForSeconds(titlecard.FadeInDuration + titlecard.OnScreenDuration);
		if (currentTitlecard != titlecard.gameObject || !WaitingForTitlecard) yield break;
		if (titlecard.RequirePromptToDismiss && titlecard.Prompt != null)
		{
			titlecard.Prompt.SetActive(true);
		}
		else
		{
			titlecard.Disappear();
		}
	}

	public void HideTitlecard(GameObject titlecardObj = null)
	{
		if (titlecardObj == null) titlecardObj = currentTitlecard;
		if (titlecardObj != null) titlecardObj.SetActive(false);
		currentTitlecard = null;
	}
	#endregion
}
