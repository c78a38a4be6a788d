using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

// links up UI elements with systems and scene stuff
// makes sure persistent prefabs are alive
// coordinates scene loading, at level and application level
public class Mgr_LevelFlow : MonoBehaviour {
	
	string prevScene;
	public string nextSceneFromInk;

	public SceneSkeletonPreloader sceneSkeletonPreloader;

	[SerializeField]
	private GameObject pfbLoadingScreen;
	private GameObject objLoadingScreen;

	static Mgr_LevelFlow instance;
	// Might be nice to make this loading hook specific
	// but I want to push the feature for now
	private System.Action loadSceneCompleteCallback;
	public static Mgr_LevelFlow Instance {
		get {
			if(instance == null) {
				instance = FindObjectOfType<Mgr_LevelFlow> ();
			}
			return instance;
		}
	}

	private float debugDelay = -1f;
	private string upcomingSceneName = "";
	
	private float lastDebugTimerStamp = -1f;
	private string lastDebugTimerLabel = "";

	private LoadingScreen loadScreen;

	private Mgr_LevelFlow() {}

	void Awake () {
		if(instance == null) {
			instance = this;
		}
		// test instance of this since this is the singleton
		if (instance == this) {
			// The parent object is kept across loads, so this manager must sit under a parent, or
			// transform.parent is null and this throws.
			DontDestroyOnLoad (transform.parent.gameObject);
			// assume our current start scene is in fact that scene
			Mgr_Progression.CurrentEpNumber = GetEpisodeNumber(SceneManager.GetActiveScene().name);

			Texture.streamingTextureDiscardUnusedMips = true;
		} else {
			Destroy (this.gameObject);
		}
	}
	
	void OnEnable () {
		SceneManager.sceneLoaded += OnSceneLoaded;
		SceneManager.sceneUnloaded += OnSceneUnloaded;
	}
	
	void OnDisable() {
		SceneManager.sceneLoaded -= OnSceneLoaded;
		SceneManager.sceneUnloaded -= OnSceneUnloaded;
	}

	void OnSceneLoaded (Scene scene, LoadSceneMode mode) {
	}
	
	void OnSceneUnloaded (Scene scene) {
	}

	// start from top, no option for a custom knot
	// INK WILL START FROM TOP ANYHOW UNLESS WE CALL SetVisitToCounted()
	public void NewGame() {
		prevScene = "None";

		// Do a clear of all serialized data prior to spawning the ink instance
		// Need to explicitly tell the game not to enter at a knot to avoid parsing potential stale settings
		Mgr_PlayState.NewGameReset ();

		LoadScene("E1_01_Morning");
	}

	private System.Action newSceneContinueCallback;

	public void LoadScene(string sceneName, System.Action completeCallback = null, string knotName = null) {
		UnityEngine.Debug.Log ("beginning load...");
		DebugLoadStartTime = Time.realtimeSinceStartup;

		Mgr_LevelFlow.Instance.sceneSkeletonPreloader.PausePreloading();

		// "E2_01_Cafe=intro" loads E2_01_Cafe and enters at knot intro. Anything after a second
		// '=' is dropped.
		if (sceneName.Contains("=")) {
			// crazy little hack to permit loading scene + knot from inside a passage with only one parameter
			// for things that needs two arbitrary parameters, prefer foo.LoadSceneKnot, or passing the packed string in this same way to LoadScene
			string[] parts = sceneName.Split('=');
			sceneName = parts[0];
			knotName = parts[1];
		}
		// EnterAtKnot is only ever set here, not cleared, so a load without a knot leaves any
		// earlier target in place.
		if (knotName != null) {
				Mgr_PlayState.KnotTarget = knotName;
				Mgr_PlayState.EnterAtKnot = true;
		}

		loadSceneCompleteCallback = completeCallback;
		upcomingSceneName = sceneName;
		newSceneContinueCallback = null;
		
		prevScene = "None";

		View establishingShotView = null;

		if (SceneMaster.Instance != null && SceneMaster.Instance.possibleNextSceneEstablishingShots != null) {
			foreach (View someView in SceneMaster.Instance.possibleNextSceneEstablishingShots) {
				if (someView.name.ToLower() == sceneName.ToLower()) {
					establishingShotView = someView;
					break;
				}
			}
		}
		if (establishingShotView == null) {
			Debug.LogWarning("!!! NO ESTABLISHING SHOT FOUND FOR " + sceneName);
		} else {
			LayerEffectRenderer camLayerEffectRenderer = establishingShotView.Cam.GetComponent<LayerEffectRenderer>();
			// The screenshot must be taken now, while the old scene's camera still exists, because
			// the loading screen reads the static texture just below.
			camLayerEffectRenderer.ScreenshotForLoadingScreen();
		}
		
		// The loading screen lives in its own scene, so unloading the old active scene leaves it
		// drawn. It is removed by name in Update.
		var loadingUnityScene = SceneManager.CreateScene(LoadingScreen.loadingScreenSceneName);
		objLoadingScreen = Instantiate(pfbLoadingScreen);
		SceneManager.MoveGameObjectToScene (objLoadingScreen, loadingUnityScene);
		// Call this out here so it is mid scene transition, but don't hide things until next update call to
		// give it a chance to draw at least the first time
		loadScreen = objLoadingScreen.GetComponent<LoadingScreen>(); // dumb and overly convenient hack? :-o
		loadScreen.establishingShotImage.texture = LayerEffectRenderer.loadingScreenEstablishingScreenshot;
		loadScreen.establishingShotImage.color = establishingShotView == null ? Color.black : Color.white;

		// "Completely reset game state objects" - don't want to keep references to volatile game objects during scene change
		// Should allow for game objects to be cleaned up with the scene (no dangling references)
		InkMaster.ActiveInstance = null;
		Scr_MinigameControl.Instance = null;
		ViewController.CurrentView = null;
		SceneMaster.Instance = null;
		CKnotCharacterManager.Instance = null;

		// Zero means the 3 second wait in Update has already passed, so with no establishing shot
		// the scene is shown as soon as it is ready.
		displayingEstablishingShotSince = establishingShotView == null ? 0 : Time.realtimeSinceStartup;
		SceneTransitionSteps_UnloadOld();
	}

	public bool WaitingToContinue () {
		return Instance.newSceneContinueCallback != null;
	}

	private void callbackNop () {}

	public void ReadyToRevealNewScene (System.Action continueCallback = null) {
		if(continueCallback == null) continueCallback = callbackNop;
		// With no loading screen up, there is nothing to hold, so the callback runs at once.
		if (loadScreen) {
			newSceneContinueCallback = continueCallback;
			Debug.Log("SCENE LOAD COMPLETE; TOOK " + (Time.realtimeSinceStartup - DebugLoadStartTime));
		}
		else {
			continueCallback();
		}
	}

	private float displayingEstablishingShotSince = 0;
	private bool unhideOneFrameLater = false;

	private float DebugLoadStartTime;
	
	private void DebugTimerReset () {
		lastDebugTimerStamp = -1;
	}
	
	private void DebugTimerLap (string label) {
		float now = Time.realtimeSinceStartup;
		lastDebugTimerStamp = now;
		lastDebugTimerLabel = label;
	}
	
	AsyncOperation currentWaiter;
	System.Action nextStep;

	/// <summary>
	/// The chain is unload old, free assets, collect garbage, load new, final setup. Update runs
	/// each step after the previous async operation is done, so freeing happens before the new
	/// scene loads.
	/// </summary>
	private void SceneTransitionSteps_UnloadOld () {
		lastDebugTimerStamp = -1;
		
		// doing this asynchronously now
		currentWaiter = SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
		debugDelay = -1f;
		nextStep = SceneTransitionSteps_DisposeAssets;
	}

	private void SceneTransitionSteps_DisposeAssets () {
		currentWaiter = Resources.UnloadUnusedAssets();
		debugDelay = -1f;
		nextStep = SceneTransitionSteps_DisposeGarbage;
	}

	private void SceneTransitionSteps_DisposeGarbage () {
		// This runs after UnloadUnusedAssets, so the managed memory that unloading freed is
		// collected before the new scene loads.
		System.GC.Collect(System.GC.MaxGeneration, System.GCCollectionMode.Forced, true, true);
		debugDelay = -1f;
		nextStep = SceneTransitionSteps_LoadNew;
	}

	private void SceneTransitionSteps_LoadNew () {
		// It is additive because the loading screen scene must stay loaded until the reveal.
		currentWaiter = SceneManager.LoadSceneAsync(upcomingSceneName, LoadSceneMode.Additive);
		debugDelay = -1f;
		nextStep = SceneTransitionSteps_FinalSetup;
	}

	private void SceneTransitionSteps_FinalSetup () {
		debugDelay = -1f;
		nextStep = null;
		sceneSkeletonPreloader.ResumePreloading();
		
		// Episode 0 means the name didn't parse as "E<number>_...", which here is taken as the
		// title screen.
		if(GetEpisodeNumber(upcomingSceneName) != 0 ) {
			Mgr_Progression.CurrentEpNumber = GetEpisodeNumber(upcomingSceneName);
			Mgr_Progression.CurrentScene = upcomingSceneName;

			// disable the title controls, enable the dialog input
			Scr_InputMaster.Instance.DisableMap("Default", false);
			// Scene names containing "_MG" get minigame input and skip EnterPlayState.
			if(upcomingSceneName.Contains("_MG")) {
				Scr_InputMaster.Instance.EnableMap("Minigames", true);
			} else {
				Scr_InputMaster.Instance.EnableMap("Dialogue", true);
				Mgr_PlayState.Instance.EnterPlayState();
			}
		} else {
			// we're loading the title screen, reenable its controls
			Scr_InputMaster.Instance.EnableMap("Default", true);
		}
	}

	private void DoNextStep () {
		// nextStep is cleared before the call, so the step can set the next one without it being
		// overwritten.
		System.Action s = nextStep;
		nextStep = null;
		s();
	}

	void Update () {

		// Unloading waits until the frame after the continue callback, so the new scene can draw
		// once before the loading screen goes.
		if (unhideOneFrameLater) {
			SceneManager.UnloadSceneAsync(LoadingScreen.loadingScreenSceneName);
			newSceneContinueCallback = null;
			loadScreen = null;
			unhideOneFrameLater = false;
			return;
		}
		else if (newSceneContinueCallback != null) {
			// The establishing shot stays up for at least 3 seconds of real time, measured from
			// when LoadScene started.
			if (Time.realtimeSinceStartup - displayingEstablishingShotSince > 3) {
				newSceneContinueCallback();
				unhideOneFrameLater = true;
			}
			return;
		}
		else if (currentWaiter != null) {
			if (currentWaiter.isDone) {
				currentWaiter = null;
				// debugDelay is always reset to -1 by the steps, so a finished operation moves on
				// in the same frame.
				if (debugDelay <= 0) {
					DoNextStep();
				}
			}
		}
		else if (nextStep != null) {
			debugDelay -= Time.unscaledDeltaTime;
			if (debugDelay <= 0f) {
				DoNextStep();
			}
		}
	}

	// ended or main menu from buttons or state machine events
	public void EndThisScene() {
		prevScene = Mgr_Progression.CurrentScene;
		// Episode 0 or 99 goes to Title; any other episode loads nextSceneFromInk.
		if(Mgr_Progression.CurrentEpNumber == 0 || Mgr_Progression.CurrentEpNumber == 99) {
			// assume this was the main menu and we're starting the new game proper
			// all preserve states should be clear and then this is ready to play
			LoadScene("Title");
		} else {
			LoadScene(nextSceneFromInk);
			Mgr_Progression.CurrentScene = nextSceneFromInk;
			Mgr_Progression.CurrentEpNumber = GetEpisodeNumber(nextSceneFromInk);
		}
	}

	// this is called from the ink meta tag. doing it like that means we're already sure to be in the a knot
	// that should start the next episode properly. all we have to do is trigger a scene load - preset game state vars
	// should persist
	public void LoadNextEpisode () {
		// possibly deprecated, GLS explicitly transitions to an end scene which calls EndThisScene above - we 
		// necessarily cover this behavior as long as we never call this method in the remaining episodes
		SceneManager.LoadScene(nextSceneFromInk);
		Mgr_Progression.CurrentScene = nextSceneFromInk;
		Mgr_Progression.CurrentEpNumber = GetEpisodeNumber(nextSceneFromInk);

	}

	// called from menu btns
	public void ReturnToTitle() {
		LoadScene("Title");
	}

	public int GetEpisodeNumber (string sceneName) {
		int episodeNumber = 0;
		// Only the part before the first '_' is used, with every 'E' removed: "E12_03" gives 12.
		if(Int32.TryParse(sceneName.Split('_')[0].Replace("E", ""), out episodeNumber)) {
			return episodeNumber;
		} else {
			Debug.LogWarning("could not parse episode name form " + sceneName);
			return 0;
		}
	}
	
}
