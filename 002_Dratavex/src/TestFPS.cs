using UnityEngine;

/// <summary>
/// On start, logs the assigned clip's frame rate and sends test messages through each
/// Mgr_DebugTools channel.
/// </summary>
public class TestFPS : MonoBehaviour
{
	public AnimationClip clip;

	void Start()
	{
		Debug.Log("FPS!" + clip.frameRate);

		Mgr_DebugTools.MiscDebug("test.....");
		Mgr_DebugTools.AudioDebug("test.....");
		Mgr_DebugTools.SceneDebug("test.....");

		Mgr_DebugTools.MiscDebug("test.....",false);

	}

	// Update is called once per frame
	void Update()
	{

	}
}
