/*
 * Has no gameplay of its own; a random ending picks 1 or 0 with even odds.
 */
using UnityEngine;

public class MinigameStandin : Scr_MinigameControl
{
    public override int NumEndings => 0;

    public override void ChooseRandomEnding()
    {
        FinishMinigame(Random.value > 0.5f ? 1 : 0);
    }

    protected override void BeginGameplay() { }
}
