/*
 * Starts a shot sequence on Start by setting its start time, marking it running and launching each
 * shot's tweens at that shot's time. It then updates the sequence every frame while it runs.
 */
using UnityEngine;

public class StructurePlaygroundTest : MonoBehaviour
{
    public PseudoShotSequence shotSequence;

    private void Start ()
    {
        StartSequence();
	}

    private void Update ()
    {
        if (shotSequence.running)
            OpeningSequenceUpdate();
    }



    private void StartSequence ()
    {
        shotSequence.InitializeShots();

        shotSequence.startTime = GameTime.time;
        shotSequence.running = true;
        foreach (PseudoShotSequence.SequencedShot shot in shotSequence.shots)
        {
            shot.pseudoShot.RunTweens(shot.time);
        }
    }

    private void OpeningSequenceUpdate ()
    {
        shotSequence.UpdateFocused(true);
    }
}
