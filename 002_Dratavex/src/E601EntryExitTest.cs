/*
 * Declares a minigame component with references to a track, an audio source, views and a
 * Performance, plus an entry index and a DSP start time. NumEndings is 0, and all five methods
 * have empty bodies.
 */
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class E601EntryExitTest : Scr_MinigameControl
{
    public Track Track;

    public AudioSource AudioSource601;

    public bool _finished;

    public View[] TempViews;

    [Header("Scene references")]
    public Performance Performance;

    public int CurrentEntry
    {
        get;
        set;
    }

    public double TrackStartTimeDsp
    {
        get;
        set;
    }

    public void Reset()
    {
    }

    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
    }

    protected override void BeginGameplay()
    {
    }

    public void ExecuteFirstEntry()
    {
    }

    public override void ResumeMinigame()
    {
    }
}
