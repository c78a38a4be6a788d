/*
 * Splits a screen of size screenRes into a three-by-three grid of zones for speech bubbles and
 * steers each bubble by the zone it sits in. The columns are a left band, a centre column taking
 * centerColumnScreenPercent of the width, and a right band; the rows are thirds of the height,
 * counted up from y = 0. Awake records this instance as the singleton and places nine child
 * markers where each zone's right and top edges meet. RecalculateBubblesQuad converts a bubble's
 * centred local position to corner coordinates, picks its zone, and hands the bubble to the
 * QuadInfo component on this object.
 */
using Ink.Runtime;
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class SpeechQuadrantSystem : MonoBehaviour
{
    public Vector2 screenRes;

    public float centerColumnScreenPercent = 0.7f;
    private Vector2 quadA1;
    private Vector2 quadA2;
    private Vector2 quadA3;
    private Vector2 quadB1;
    private Vector2 quadB2;
    private Vector2 quadB3;
    private Vector2 quadC1;
    private Vector2 quadC2;
    private Vector2 quadC3;

    /// <summary>
    /// GetHorizontalAlignment maps the A values to left, B to center and C to right; the digit
    /// comes from CheckRow.
    /// </summary>
    public enum Quad { A1, A2, A3, B1, B2, B3, C1, C2, C3 };
    public enum Alignment { left, right, center };

    public RectTransform screen;
    private Transform mainSpeechCanvas;

    private static SpeechQuadrantSystem _instance;

    /// <summary>
    /// If no instance is cached yet, the getter searches the scene for one.
    /// </summary>
    public static SpeechQuadrantSystem Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType<SpeechQuadrantSystem>();
            }
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }

    void Awake()
    {
        // Under ExecuteInEditMode this also runs in the editor, so the child markers are
        // repositioned there too.
        _instance = this;
        UpdateQuadrants();
    }

    void Start()
    {
        // GameObject.Find only finds active objects, so an active object named SpeechCanvas must
        // exist at Start.
        screen = GameObject.Find("SpeechCanvas").GetComponent<RectTransform>();
    }

    private void OnDestroy()
    {
    }

    void Update()
    {
    }

    private void UpdateQuadrants()
    {
        // With 0.7, each side band is 0.15 of the width. At 1920×1080, A1 lands at (288, 360), B1
        // at (288 + 1344 = 1632, 360) and C1 at (1920, 360).
        float firstQuad = (1f - centerColumnScreenPercent) / 2;

        quadA1 = new Vector2(screenRes.x * firstQuad, screenRes.y / 3f);
        // Children named A1 to C3 must exist under this object. CalculateQuadLines is called after
        // the move, and only for A1, A2, B1 and B2.
        transform.Find("A1").GetComponent<RectTransform>().anchoredPosition = quadA1;
        transform.Find("A1").GetComponent<Helper_QuadLines>().CalculateQuadLines();

        quadA2 = new Vector2(screenRes.x * firstQuad, (screenRes.y / 3f) * 2);
        transform.Find("A2").GetComponent<RectTransform>().anchoredPosition = quadA2;
        transform.Find("A2").GetComponent<Helper_QuadLines>().CalculateQuadLines();

        // this one is unique and calculated differently
        quadA3 = new Vector2(screenRes.x * firstQuad, screenRes.y);
        transform.Find("A3").GetComponent<RectTransform>().anchoredPosition = quadA3;

        quadB1 = new Vector2(screenRes.x * firstQuad + (screenRes.x * centerColumnScreenPercent), screenRes.y / 3f);
        transform.Find("B1").GetComponent<RectTransform>().anchoredPosition = quadB1;
        transform.Find("B1").GetComponent<Helper_QuadLines>().CalculateQuadLines();

        quadB2 = new Vector2(screenRes.x * firstQuad + (screenRes.x * centerColumnScreenPercent), (screenRes.y / 3f) * 2);
        transform.Find("B2").GetComponent<RectTransform>().anchoredPosition = quadB2;
        transform.Find("B2").GetComponent<Helper_QuadLines>().CalculateQuadLines();

        quadB3 = new Vector2(screenRes.x * firstQuad + (screenRes.x * centerColumnScreenPercent), screenRes.y);
        transform.Find("B3").GetComponent<RectTransform>().anchoredPosition = quadB3;

        quadC1 = new Vector2(screenRes.x, screenRes.y / 3f);
        transform.Find("C1").GetComponent<RectTransform>().anchoredPosition = quadC1;

        quadC2 = new Vector2(screenRes.x, (screenRes.y / 3f) * 2f);
        transform.Find("C2").GetComponent<RectTransform>().anchoredPosition = quadC2;

        quadC3 = new Vector2(screenRes.x, screenRes.y);
        transform.Find("C3").GetComponent<RectTransform>().anchoredPosition = quadC3;
    }

    void TestQuadsOnAllSpeakers()
    {
    }

    public void RecalculateBubblesQuad(RectTransform t)
    {
        // The bubble's local position is relative to the centre, so half the resolution is added.
        // At 1920×1080, a bubble at (-700, 200) becomes (260, 740): left of 288 and above 720, so
        // it lands in A3.
        Vector2 posFromCorner = new Vector2(t.localPosition.x + (screenRes.x / 2), t.localPosition.y + (screenRes.y / 2));
        int row = CheckRow(posFromCorner);

        // These thresholds are set only by the UpdateQuadrants call in Awake, so changing
        // screenRes or the column percent afterwards does not move them.
        if (posFromCorner.x < quadA1.x)
        {
            switch (row)
            {
                case 1:
                    ApplyQuadRules(t, Quad.A1);
                    break;
                case 2:
                    ApplyQuadRules(t, Quad.A2);
                    break;
                case 3:
                    ApplyQuadRules(t, Quad.A3);
                    break;
                default:
                    break;
            }
        }
        else if (posFromCorner.x < quadB1.x)
        {
            switch (row)
            {
                case 1:
                    ApplyQuadRules(t, Quad.B1);
                    break;
                case 2:
                    ApplyQuadRules(t, Quad.B2);
                    break;
                case 3:
                    ApplyQuadRules(t, Quad.B3);
                    break;
                default:
                    break;
            }
        }
        else
        {
            switch (row)
            {
                case 1:
                    ApplyQuadRules(t, Quad.C1);
                    break;
                case 2:
                    ApplyQuadRules(t, Quad.C2);
                    break;
                case 3:
                    ApplyQuadRules(t, Quad.C3);
                    break;
                default:
                    break;
            }
        }
    }

    private int CheckRow(Vector2 posFromCorner)
    {
        // All columns share the A column's row thresholds; a point exactly on a boundary goes to
        // the higher row.
        if (posFromCorner.y < quadA1.y)
        {
            return 1;
        }
        if (posFromCorner.y < quadA2.y)
        {
            return 2;
        }
        return 3;
    }

    /// <summary>
    /// The bubble must carry Helper_StandalonePosTracker and Scr_SpeechBoxController, and this
    /// object a QuadInfo. The re-anchoring flag and the quadrant are set before QuadInfo's four
    /// steps run.
    /// </summary>
    private void ApplyQuadRules(RectTransform t, Quad q)
    {
        // get info component
        QuadInfo info = gameObject.GetComponent<QuadInfo>();
        // tell the bubble its anchoring is going to change! :D
        t.GetComponent<Helper_StandalonePosTracker>().reAnchoring = true;
        // tell the bubble what its quadrant is.
        t.GetComponent<Scr_SpeechBoxController>().Quadrant = q;
        // change sprite and pivot info
        info.GetSpeechAnchoring(t, q);
        // run GetHorizontalAlignment and cache it
        info.GetQuadInfo(t, q);
        // set the level of the thing :4head:
        info.TopLevelInfo(t, q);
        // sort out borders
        info.CheckBorders(t, q);
    }

    /// <summary>
    /// The column alone decides the alignment; the default branch covers values outside the nine,
    /// such as a cast integer.
    /// </summary>
    public static Alignment GetHorizontalAlignment(Quad quad)
    {
        switch (quad)
        {
            case Quad.A1:
            case Quad.A2:
            case Quad.A3:
                return Alignment.left;
            case Quad.B1:
            case Quad.B2:
            case Quad.B3:
                return Alignment.center;
            case Quad.C1:
            case Quad.C2:
            case Quad.C3:
                return Alignment.right;
            default:
                return Alignment.center;
        }
    }
}
