/*
 * Turns a set of skip buttons on when the play-state manager starts a minigame and off when it
 * exits. It also has button handlers that finish the current minigame through the minigame
 * controller, with ending 0, ending 1, a random ending or a given choice.
 */
using UnityEngine;
using System.Collections.Generic;

public class SkipMinigameButton : MonoBehaviour
{
    public List<GameObject> buttons;
    public void Start()
    {
        Mgr_PlayState.onStartMinigame += Show;
        Mgr_PlayState.onExitMinigame += Hide;
    }

    public void OnDestroy()
    {
        Mgr_PlayState.onExitMinigame -= Hide;
        Mgr_PlayState.onStartMinigame -= Show;
    }

    public void Show()
    {
        foreach (GameObject button in buttons)
        {
            button.SetActive(true);
        }
    }

    public void Hide()
    {
        foreach (GameObject button in buttons)
        {
            button.SetActive(false);
        }

    }

    public void SkipMinigameWin()
    {
        Scr_MinigameControl.Instance.FinishMinigame(0);
    }

    public void SkipMinigameLose()
    {        
        Scr_MinigameControl.Instance.FinishMinigame(1);
    }

    public void SkipMinigameRandom()
    {
        Scr_MinigameControl.Instance.ChooseRandomEnding();                
    }

    public void SkipMinigame(int choice = -1)
    {
        // The default choice of -1 is passed on to FinishMinigame unchanged.
        Scr_MinigameControl.Instance.FinishMinigame(choice);
    }

    public void Trigger()
    {
    }
}
