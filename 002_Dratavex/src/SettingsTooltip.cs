/*
 * A text tooltip whose first line Arrive replaces with the item's LocNameIndex, then fades in over
 * animTime with an exponential ease-out in FixedUpdate. Leave hides it at once and stops any fade.
 * It subscribes to LocalisationManager.LanguageChanged while enabled.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class SettingsTooltip : MonoBehaviour
{
    [SerializeField] private float animTime = 0.1f;
    private AnimationCurve animCurve;
    private TextMeshProUGUI textMesh;

    bool isAnimating;
    float animStartTime;

    private void OnLanguageChanged()
    { }

    private void SetTextAlpha(float a)
    {
        Color c = textMesh.color;
        c.a = a;
        textMesh.color = c;
    }

    public void Leave()
    {
        isAnimating = false;
        SetTextAlpha(0f);
    }

    public void Arrive(SettingsItem item)
    {
        // Only the first line is replaced, and any further lines are kept.
        string[] lines = textMesh.text.Split('\n');
        lines[0] = item.LocNameIndex;
        textMesh.text = string.Join("\n", lines);

        isAnimating = true;
        animStartTime = Time.time;
        SetTextAlpha(0f);
    }

    private void Start()
    {
        animCurve = Dratavex.Math.GetAnimCurveExpoOut();

        textMesh = GetComponent<TextMeshProUGUI>();
        SetTextAlpha(0f);
    }

    private void FixedUpdate()
    {
        if (isAnimating)
        {
            float currentTime = Time.time;
            // With animTime 0.1, for example, 0.05 s after Arrive gives 0.5 and alpha curve(0.5);
            // past 1 the alpha is pinned to 1 and the fade ends.
            float dtNorm = (currentTime - animStartTime) / animTime;
            float curveVal = animCurve.Evaluate(dtNorm);

            if (dtNorm > 1f)
            {
                isAnimating = false;
                curveVal = 1f;
            }

            SetTextAlpha(curveVal);
        }
    }

    private void OnEnable()
    {
        // Paired with the removal in OnDisable, so the handler is not left registered.
        LocalisationManager.Instance.LanguageChanged += OnLanguageChanged;
    }

    private void OnDisable()
    {
        LocalisationManager.Instance.LanguageChanged -= OnLanguageChanged;
    }
}
