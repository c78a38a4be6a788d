/*
 * Captures numbered screenshots while the base bot plays through dialogue. It takes one two-thirds
 * of a second after each subtitle update and one at each choice point, just before the base bot
 * picks a direction. The counter gives the files successive names, starting at Screenshot-0.png.
 */
using System.Collections;
using Ink.Runtime;
using UnityEngine;
using UnityEngine.SceneManagement;


public class DialogueProofingBot : SelravexPlayerBot
{
    private const string LOG_TITLE = "Dialogue Proofing Bot";
    private const string LOG_PALETTE = "#62d2a2";
    private const int MAX_INK_WAIT_TIME = 10;    // seconds before we assume the story is stuck

    private int counter;

    private void OnSubtitlesUpdated()
    {
        StartCoroutine(I_TakeScreenshot(2f / 3f));
    }

    protected override IEnumerator I_ProgressGameScene()
    {
        DialogueSubtitles dialogueSubtitles = FindObjectOfType<DialogueSubtitles>();
        if (dialogueSubtitles) {
            // This method has no yield, so the subscription happens as soon as the coroutine is
            // requested, before the base enumerator starts running.
            dialogueSubtitles.onSubtitlesUpdated += OnSubtitlesUpdated;
        }
        return base.I_ProgressGameScene();
    }

    protected override void ResolveChoicePoint()
    {
        StartCoroutine(I_TakeScreenshot(0f));
        base.ResolveChoicePoint();
    }

    private IEnumerator I_TakeScreenshot(float delay)
    {
        yield return new WaitForSeconds(delay);
        ScreenCapture.CaptureScreenshot(string.Format("Screenshot-{0}.png", counter++));
    }
}
