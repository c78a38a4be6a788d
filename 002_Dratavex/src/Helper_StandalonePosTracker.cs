/*
 * Saves and restores a UI element's RectTransform layout: anchors, pivot and anchored position.
 * Start applies the saved values and then asks SpeechQuadrantSystem to recalculate the bubble's
 * quadrant. SetStartPosition goes the other way: it recalculates first and then records the
 * current layout into the serialized fields. It runs in edit mode, so Start can apply the layout
 * in the editor too.
 */
using UnityEngine;

[ExecuteInEditMode]
[System.Serializable]
public class Helper_StandalonePosTracker : MonoBehaviour 
{
    [SerializeField] public Vector2 startAnchorMin;
    [SerializeField] public Vector2 startAnchorMax;
    [SerializeField] public Vector2 startPivot;
    [SerializeField] public Vector2 startPos;

    private RectTransform rt;

    private bool awakeSet;
    public bool AwakeSet {
        get { return awakeSet; }
        set { awakeSet = value; }
    }

    public bool reAnchoring;

    /// <summary>
    /// Applies the stored layout before the quadrant recalculation, so the quadrant is worked out
    /// from the restored position.
    /// </summary>
    private void Start() {
        rt = GetComponent<RectTransform>();
        CallLandscapePosition();
        SpeechQuadrantSystem.Instance.RecalculateBubblesQuad(GetComponent<RectTransform>());
        awakeSet = true;
    }

    public void SetStartPosition() {
        Debug.Log("hmm");
        // Finds the system through a GameObject named "Quads" when no instance is registered yet.
        if (SpeechQuadrantSystem.Instance == null) {
            // THIS IS ALMOST DEFINETLY A BIZARRE HACK TO FIXTHINGS BUT WHATEVER
            SpeechQuadrantSystem.Instance = GameObject.Find("Quads").GetComponent<SpeechQuadrantSystem>();
        }
        SpeechQuadrantSystem.Instance.RecalculateBubblesQuad(GetComponent<RectTransform>());
        SetLandscapePosition();
    }

    /// <summary>
    /// Copies the stored fields into the RectTransform. SetLandscapePosition copies the same four
    /// values in the reverse direction.
    /// </summary>
    private void CallLandscapePosition() {
        rt.anchoredPosition = startPos;
        rt.anchorMax = startAnchorMax;
        rt.anchorMin = startAnchorMin;
        rt.pivot = startPivot;
    }

    private void SetLandscapePosition() {
        startPos = rt.anchoredPosition;
        startAnchorMax = rt.anchorMax;
        startAnchorMin = rt.anchorMin;
        startPivot = rt.pivot;
    }

}
