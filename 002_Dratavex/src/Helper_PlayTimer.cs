/*
 * Shows elapsed play time as minutes and two-digit seconds. It counts scaled frame time only while
 * the game is unpaused in a gameplay scene, and resets to zero outside one; 125 seconds shows as
 * "2." and "05.".
 */
using UnityEngine;
using UnityEngine.UI;

public class Helper_PlayTimer : MonoBehaviour
{
    public Text minutes, seconds;

    float currentTime;
    float combinedTime;
    string time;
    void Start()
    {
        currentTime = 0;
    }

    void Update()
    {
        if (!Mgr_PlayState.IsPaused() && Scr_InputMaster.Instance.IsCurrentSceneGameplayScene) {
            currentTime += Time.deltaTime;
            minutes.text = string.Format("{0}.", (int)currentTime / 60);
            seconds.text = string.Format("{0:D2}.", (int)currentTime % 60);
        }
        if (!Scr_InputMaster.Instance.IsCurrentSceneGameplayScene) {
            currentTime = 0;
            minutes.text = "0.";
            seconds.text = "00.";
        }
    }
}
