using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
///     A silly hack required to short-circuit the main menu when playing through the tutorial
///     (or when quitting through the tutorial from the pause menu.)
/// </summary>
[RequireComponent(typeof(Tutorial))]
public class Tutorial_OpenPauseMenu : MonoBehaviour
{
    [Header("Misc")] public int pauseTab;

    public Tutorial tutorial;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // Handlers are removed again in OnDisable, so each enable adds exactly one pair.
        LevelManager.instance.onTutorialStarted += this.OnTutorialStarted;
        LevelManager.instance.onTutorialFinished += this.OnTutorialFinished;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void OnDisable()
    {
        LevelManager.instance.onTutorialStarted -= this.OnTutorialStarted;
        LevelManager.instance.onTutorialFinished -= this.OnTutorialFinished;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTutorialStarted()
    {
        // Hooks the pause menu only while the tutorial runs, so opening it jumps straight to
        // pauseTab.
        MenuManager.instance.onPauseMenuOpened += this.OnPauseMenuOpened;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnTutorialFinished()
    {
        MenuManager.instance.onPauseMenuOpened -= this.OnPauseMenuOpened;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnPauseMenuOpened()
    {
        // Reopens the pause menu on its opened event; if OpenPauseMenu raises onPauseMenuOpened
        // again, this recurses.
        MenuManager.instance.OpenPauseMenu(this.pauseTab);
    }
}
