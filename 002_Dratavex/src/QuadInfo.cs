using UnityEngine;

/// <summary>
/// Lays out a speech bubble for the screen region (quad) it is in: its pivot, its horizontal
/// alignment, its draw order and keeping it inside the screen. Sits beside SpeechQuadrantSystem.
/// </summary>
public class QuadInfo : MonoBehaviour
{
    public SpeechQuadrantSystem.Alignment alignment = SpeechQuadrantSystem.Alignment.center;

    /// <summary>
    /// Pivots the bubble on the side facing the screen's edge (left column on its left, top row
    /// on its top, centre on its middle), so it grows inward. The bubble does not move.
    /// </summary>
    public void GetSpeechAnchoring(RectTransform t, SpeechQuadrantSystem.Quad q)
    {
        float x = Column(q) == 0 ? 0f : Column(q) == 1 ? 0.5f : 1f;
        float y = Row(q) == 1 ? 0f : Row(q) == 2 ? 0.5f : 1f;
        Vector2 newPivot = new Vector2(x, y);
        Vector2 delta = newPivot - t.pivot;
        t.pivot = newPivot;
        t.anchoredPosition += new Vector2(delta.x * t.rect.width, delta.y * t.rect.height);
    }

    public void GetQuadInfo(RectTransform t, SpeechQuadrantSystem.Quad q)
    {
        alignment = SpeechQuadrantSystem.GetHorizontalAlignment(q);
    }

    /// <summary>
    /// The bubble just placed is drawn over the others.
    /// </summary>
    public void TopLevelInfo(RectTransform t, SpeechQuadrantSystem.Quad q)
    {
        t.SetAsLastSibling();
    }

    /// <summary>
    /// Moves the bubble back inside the screen when an edge sticks out; positions are from the
    /// screen's centre.
    /// </summary>
    public void CheckBorders(RectTransform t, SpeechQuadrantSystem.Quad q)
    {
        Vector2 half = SpeechQuadrantSystem.Instance.screenRes / 2f;
        Vector3 pos = t.localPosition;
        float left = pos.x - t.pivot.x * t.rect.width;
        float right = left + t.rect.width;
        float bottom = pos.y - t.pivot.y * t.rect.height;
        float top = bottom + t.rect.height;

        if (left < -half.x) pos.x += -half.x - left;
        else if (right > half.x) pos.x -= right - half.x;
        if (bottom < -half.y) pos.y += -half.y - bottom;
        else if (top > half.y) pos.y -= top - half.y;

        t.localPosition = pos;
    }

    // Columns A, B, C are 0, 1, 2; rows 1 to 3 count from the bottom.
    private static int Column(SpeechQuadrantSystem.Quad q)
    {
        return (int)q / 3;
    }

    private static int Row(SpeechQuadrantSystem.Quad q)
    {
        return (int)q % 3 + 1;
    }
}
