/*
 * Shows queued tutorial prefabs one at a time: the list head is instantiated under a canvas made
 * on first use, and when it reports it has finished it is destroyed, removed and the next one
 * started. One instance survives scene loads; later copies destroy themselves.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Manages when tutorial UI will be shown to the player.
/// </summary>
public class Mgr_Tutorials : MonoBehaviour
{
	#region VARIABLES: INSTANCING
	private static Mgr_Tutorials instance;
	public static Mgr_Tutorials Instance
	{
		get 
		{ 
			if (instance == null)
			{ 
				instance = FindObjectOfType<Mgr_Tutorials>();
			}
			return instance;
		}
	}
	#endregion

	#region VARIABLES
	List<GameObject> tutorialQueue = new List<GameObject>();

	private Canvas tutorialCanvas;

	Tutorial currentTutorial;
	#endregion

	#region UNITY EVENT FUNCS
	private void Awake()
	{
		if (instance == null || instance == this)
		{
			instance = this;
			if (Application.isPlaying) 
			{
				// Keeps the parent object alive across scene loads, so this component must sit
				// under a parent.
				DontDestroyOnLoad(transform.parent.gameObject);
			}
		}
		else if (Application.isPlaying)
		{
			Destroy(gameObject);
		}
	}
    #endregion

    #region LOGIC

    public void QueueTutorial(GameObject tutorialPrefab)
	{
		tutorialQueue.Add(tutorialPrefab);
		EvaluateQueue();
	}

	void EvaluateQueue()
	{
		// Unity's bool test is false once the component is null or destroyed, so a new tutorial
		// waits for the shown one.
		if (currentTutorial)
			return;

		// Is there one in the queue?
		if (tutorialQueue.Count > 0)
		{
			StartTutorial(tutorialQueue[0]);
		}
	}

	void StartTutorial(GameObject tutorialPrefab)
	{
		LoadCanvasIfRequired();
		GameObject tutorial = Instantiate(tutorialPrefab, tutorialCanvas.transform);
		currentTutorial = tutorial.GetComponent<Tutorial>();
		if (currentTutorial == null)
		{
			Debug.LogError("<b>Mgr_Tutorials:</b> Tutorial component not found on tutorial prefab " + tutorialPrefab.name);
			return;
		}
		// Subscribe to its finish event.
		currentTutorial.onTutorialFinished += OnTutorialFinished;
		currentTutorial.FadeIn();
	}

	void OnTutorialFinished()
	{
		// Destroy it and evaluate the next one.
		if (currentTutorial)
		{
			Destroy(currentTutorial.gameObject);
			currentTutorial = null;
		}
		// The shown prefab stays at index 0 until now; with [A, B], finishing A leaves [B] and
		// starts B.
		tutorialQueue.RemoveAt(0);
		EvaluateQueue();
	}

	void LoadCanvasIfRequired()
	{
		if (tutorialCanvas == null)
		{
			// Load the canvas.
			GameObject canvasObject = new GameObject("Tutorial Canvas");
			tutorialCanvas = canvasObject.AddComponent<Canvas>();
		}

	}
    #endregion
}
