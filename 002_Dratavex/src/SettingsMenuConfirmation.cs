/*
 * A modal yes/no prompt over the settings menu, shown and hidden by fading a CanvasGroup in a
 * coroutine. PromptForResolutionChange sets the text and fades in, and once it is visible a
 * resolution prompt starts a countdown that presses No when it runs out. Hiding calls
 * SettingsMenuController.ConfirmationMenuHasDisappeared, which lets the controller take input
 * again.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using System.Collections;

public class SettingsMenuConfirmation : MonoBehaviour
{
    [Header("Settings components")]
    [SerializeField] private SettingsMenuController settingsMenuController = default;
    [SerializeField] private TextMeshProUGUI text1 = default;
    [SerializeField] private TextMeshProUGUI text2 = default;
    [SerializeField] private TextMeshProUGUI textCountdown = default;
    [SerializeField] private Button btnConfirmYes = default;
    [SerializeField] private Button btnConfirmNo = default;
    [SerializeField] private AnimationCurve animCurve = default;

    [Header("Menu animation")]
    [SerializeField] private float animTime = 0.5f;

    [Header("Other")]
    [SerializeField] private float countdownTime = 15f;
    public bool IsAnimating { get; private set; }

    enum PromptType
    {
        Unknown = 0,
        Resolution = 10
    }
    PromptType promptType;

    private CanvasGroup canvasGroup;
    private bool isPrompting = false;
    private bool isCountingDown;
    private float startTimeoutTime;

    public void UiPressConfirmYes()
    {
        // isPrompting is true only after the fade-in finishes, so presses during either fade are
        // ignored.
        if (isPrompting)
        {
            StartCoroutine(I_Animate(false));
        }
    }

    public void UiPressConfirmNo()
    {
        if (isPrompting)
        {
            StartCoroutine(I_Animate(false));
        }
    }

    /// <summary>
    /// Alpha, raycast blocking and interactivity are switched together, so a hidden prompt neither
    /// shows nor catches clicks.
    /// </summary>
    void SetEnabled(bool enabled)
    {
        canvasGroup.alpha = (enabled) ? 1f : 0f;
        canvasGroup.blocksRaycasts = enabled;
        canvasGroup.interactable = enabled;
    }

    public void PromptForResolutionChange()
    {
        text1.text = "Keep this resolution?";
        text2.text = "";

        promptType = PromptType.Resolution;

        StartCoroutine(I_Animate(true));
    }

    IEnumerator I_Animate(bool appearing)
    {
        IsAnimating = true;
        // Selection is cleared and the group is made non-interactable for the fade, and SetEnabled
        // sets the final state afterwards.
        EventSystem.current.SetSelectedGameObject(null);
        canvasGroup.alpha = (appearing) ? 0f : 1f;
        canvasGroup.interactable = false;
        float startTime = Time.time;
        float dtn = 0f;
        // dtn is elapsed seconds, so the curve is sampled over 0..animTime on its own time axis.
        while (dtn < animTime)
        {
            float evaluation = animCurve.Evaluate(dtn);
            canvasGroup.alpha = appearing ? evaluation : 1f - evaluation;
            yield return null;
            dtn = Time.time - startTime;
        }
        SetEnabled(appearing);
        if (appearing)
            EventSystem.current.SetSelectedGameObject(btnConfirmYes.gameObject);
        IsAnimating = false;
        // Set only after the animation, so the Yes/No handlers do nothing while it runs.
        isPrompting = appearing;

        if (appearing)
        {
            if (promptType == PromptType.Resolution)
            {
                StartCoroutine(I_WaitForTimeout());
            }
        }
        else
        {
            settingsMenuController.ConfirmationMenuHasDisappeared();
        }
    }

    IEnumerator I_WaitForTimeout()
    {
        isCountingDown = true;
        startTimeoutTime = Time.time;
        // Counts down in whole seconds rounded up: with countdownTime 15 and 0.2 s elapsed,
        // ceil(14.8) shows 15.
        while (Time.time - startTimeoutTime < countdownTime)
        {
            textCountdown.text = Mathf.CeilToInt(countdownTime - (Time.time - startTimeoutTime)).ToString();
            yield return null;
        }
        isCountingDown = false;
        textCountdown.text = "0";

        // Goes through UiPressConfirmNo, so if the prompt has already been dismissed, isPrompting
        // is false and nothing happens.
        UiPressConfirmNo();
    }

    private void Start()
    {
        // Starts hidden with empty texts, and needs a CanvasGroup on this object.
        canvasGroup = GetComponent<CanvasGroup>();
        SetEnabled(false);
        text1.text = text2.text = textCountdown.text = "";
    }
}
