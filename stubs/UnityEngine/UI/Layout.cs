// Stand-in for Unity's UI layout (UnityEngine.UI): ILayoutElement, LayoutElement, LayoutUtility, LayoutGroup (with its
// helpers for subclasses), VerticalLayoutGroup, AspectRatioFitter, CanvasScaler. Enabled layout groups are rebuilt
// once a frame after LateUpdate (and on Canvas.ForceUpdateCanvases): inputs deepest first, then sizes from the top.
using System.Collections.Generic;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public interface ILayoutElement
    {
        float minWidth { get; }
        float preferredWidth { get; }
        float flexibleWidth { get; }
        float minHeight { get; }
        float preferredHeight { get; }
        float flexibleHeight { get; }
    }

    // A value below 0 leaves the property to the object's other layout elements.
    public class LayoutElement : UIBehaviour, ILayoutElement
    {
        public float minHeight { get; set; } = -1f;
        /// <summary>
        /// Only minHeight can be set; the other five are fixed at -1, so a LayoutElement here never
        /// decides them, unlike Unity's, where each can be set.
        /// </summary>
        float ILayoutElement.minWidth => -1f;
        float ILayoutElement.preferredWidth => -1f;
        float ILayoutElement.flexibleWidth => -1f;
        float ILayoutElement.preferredHeight => -1f;
        float ILayoutElement.flexibleHeight => -1f;
    }

    public static class LayoutUtility
    {
        // Like Unity: the enabled layout elements of highest priority (LayoutElement 1, others 0) decide; the largest
        // value among them wins; none gives the default.
        static float GetLayoutProperty(RectTransform rect, System.Func<ILayoutElement, float> property, float defaultValue)
        {
            if (rect == null) return 0f;
            float result = defaultValue;
            int bestPriority = int.MinValue;
            foreach (Component c in rect.GetComponents<Component>())
            {
                if (!(c is ILayoutElement e)) continue;
                if (c is Behaviour b && !b.isActiveAndEnabled) continue;
                float v = property(e);
                if (v < 0f) continue;
                int priority = c is LayoutElement ? 1 : 0;
                if (priority > bestPriority) { result = v; bestPriority = priority; }
                else if (priority == bestPriority && v > result) result = v;
            }
            return result;
        }

        internal static float GetMinSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetLayoutProperty(rect, e => e.minWidth, 0f) : GetLayoutProperty(rect, e => e.minHeight, 0f);
        }

        public static float GetPreferredSize(RectTransform rect, int axis)
        {
            float preferred = axis == 0 ? GetLayoutProperty(rect, e => e.preferredWidth, 0f) : GetLayoutProperty(rect, e => e.preferredHeight, 0f);
            return Mathf.Max(GetMinSize(rect, axis), preferred);
        }

        public static float GetFlexibleSize(RectTransform rect, int axis)
        {
            return axis == 0 ? GetLayoutProperty(rect, e => e.flexibleWidth, 0f) : GetLayoutProperty(rect, e => e.flexibleHeight, 0f);
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour, ILayoutElement
    {
        static readonly List<LayoutGroup> enabledGroups = new List<LayoutGroup>();
        static LayoutGroup()
        {
            EngineLoop.PostLateUpdate += RebuildAll;
            EngineLoop.Resetting += () => enabledGroups.Clear();
        }

        internal static void RebuildAll()
        {
            // Every enabled group is redone on each call, whether anything changed or not; Unity
            // rebuilds only layouts that were marked dirty.
            List<LayoutGroup> groups = enabledGroups.FindAll(g => g != null && g.isActiveAndEnabled && g.rectTransform != null);
            groups.Sort((a, b) => Depth(b.transform).CompareTo(Depth(a.transform)));
            // Both axes' inputs are gathered before any width is set, while Unity finishes the
            // whole horizontal pass (inputs, then widths) before it gathers vertical inputs, so
            // there heights can follow the new widths.
            foreach (LayoutGroup g in groups) { g.CalculateLayoutInputHorizontal(); g.CalculateLayoutInputVertical(); }
            groups.Reverse();
            foreach (LayoutGroup g in groups) { g.SetLayoutHorizontal(); g.SetLayoutVertical(); }
        }

        static int Depth(Transform t)
        {
            int d = 0;
            for (; t != null; t = t.parent) d++;
            return d;
        }

        readonly List<RectTransform> m_RectChildren = new List<RectTransform>();
        Vector2 m_TotalMinSize, m_TotalPreferredSize, m_TotalFlexibleSize;

        public RectOffset padding { get; set; } = new RectOffset();
        protected RectTransform rectTransform => transform as RectTransform;
        protected List<RectTransform> rectChildren => m_RectChildren;

        public override void OnEnable() { base.OnEnable(); enabledGroups.Remove(this); enabledGroups.Add(this); }
        public override void OnDisable() { enabledGroups.Remove(this); base.OnDisable(); }

        // Gathers the active children.
        public virtual void CalculateLayoutInputHorizontal()
        {
            m_RectChildren.Clear();
            foreach (Transform child in transform)
            {
                RectTransform rect = child as RectTransform;
                if (rect == null || !rect.gameObject.activeInHierarchy) continue;
                m_RectChildren.Add(rect);
            }
        }

        public abstract void CalculateLayoutInputVertical();
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();

        public float minHeight => GetTotalMinSize(1);
        float ILayoutElement.minWidth => GetTotalMinSize(0);
        float ILayoutElement.preferredWidth => GetTotalPreferredSize(0);
        float ILayoutElement.flexibleWidth => GetTotalFlexibleSize(0);
        float ILayoutElement.preferredHeight => GetTotalPreferredSize(1);
        float ILayoutElement.flexibleHeight => GetTotalFlexibleSize(1);

        protected float GetTotalMinSize(int axis) => m_TotalMinSize[axis];
        protected float GetTotalPreferredSize(int axis) => m_TotalPreferredSize[axis];
        protected float GetTotalFlexibleSize(int axis) => m_TotalFlexibleSize[axis];

        protected void SetLayoutInputForAxis(float totalMin, float totalPreferred, float totalFlexible, int axis)
        {
            m_TotalMinSize[axis] = totalMin;
            m_TotalPreferredSize[axis] = totalPreferred;
            m_TotalFlexibleSize[axis] = totalFlexible;
        }

        // Children align to the upper left (Unity's default child alignment; no caller sets another).
        protected float GetAlignmentOnAxis(int axis) => 0f;

        // Where a block of requiredSpaceWithoutPadding starts along axis, from the padding and alignment.
        protected float GetStartOffset(int axis, float requiredSpaceWithoutPadding)
        {
            float requiredSpace = requiredSpaceWithoutPadding + (axis == 0 ? padding.horizontal : padding.vertical);
            float availableSpace = rectTransform.rect.size[axis];
            float surplusSpace = availableSpace - requiredSpace;
            return (axis == 0 ? padding.left : padding.top) + surplusSpace * GetAlignmentOnAxis(axis);
        }

        // Places the child from the group's top-left corner (anchored there), keeping its size.
        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos)
        {
            if (rect == null) return;
            SetChildAlongAxis(rect, axis, pos, rect.sizeDelta[axis]);
        }

        protected void SetChildAlongAxis(RectTransform rect, int axis, float pos, float size)
        {
            if (rect == null) return;
            Vector2 anchorMin = rect.anchorMin, anchorMax = rect.anchorMax, sizeDelta = rect.sizeDelta, anchored = rect.anchoredPosition;
            anchorMin[axis] = anchorMax[axis] = axis == 0 ? 0f : 1f;
            sizeDelta[axis] = size;
            anchored[axis] = axis == 0 ? pos + size * rect.pivot[axis] : -pos - size * (1f - rect.pivot[axis]);
            rect.anchorMin = anchorMin; rect.anchorMax = anchorMax; rect.sizeDelta = sizeDelta; rect.anchoredPosition = anchored;
        }
    }

    // Stacks its children top to bottom.
    // With Unity's default settings (no spacing, padding aside; it controls the children's sizes and expands them);
    // no caller changes them.
    public class VerticalLayoutGroup : LayoutGroup
    {
        static void Sizes(RectTransform child, int axis, out float min, out float preferred, out float flexible)
        {
            min = LayoutUtility.GetMinSize(child, axis);
            preferred = LayoutUtility.GetPreferredSize(child, axis);
            flexible = Mathf.Max(LayoutUtility.GetFlexibleSize(child, axis), 1f);
        }

        // Across (axis 0) the widest child decides; down (axis 1) the children's sizes add up.
        void CalcAlongAxis(int axis)
        {
            float pad = axis == 0 ? padding.horizontal : padding.vertical;
            float totalMin = pad, totalPreferred = pad, totalFlexible = 0f;
            foreach (RectTransform child in rectChildren)
            {
                Sizes(child, axis, out float min, out float preferred, out float flexible);
                if (axis == 0)
                {
                    totalMin = Mathf.Max(min + pad, totalMin);
                    totalPreferred = Mathf.Max(preferred + pad, totalPreferred);
                    totalFlexible = Mathf.Max(flexible, totalFlexible);
                }
                else
                {
                    totalMin += min;
                    totalPreferred += preferred;
                    totalFlexible += flexible;
                }
            }
            SetLayoutInputForAxis(totalMin, Mathf.Max(totalMin, totalPreferred), totalFlexible, axis);
        }

        public override void CalculateLayoutInputHorizontal() { base.CalculateLayoutInputHorizontal(); CalcAlongAxis(0); }
        public override void CalculateLayoutInputVertical() { CalcAlongAxis(1); }

        // Each child fills the inner width.
        public override void SetLayoutHorizontal()
        {
            float inner = rectTransform.rect.width - padding.horizontal;
            foreach (RectTransform child in rectChildren)
            {
                Sizes(child, 0, out float min, out float preferred, out float flexible);
                SetChildAlongAxis(child, 0, padding.left, Mathf.Max(inner, min));
            }
        }

        // Children stack from the top at their preferred heights.
        public override void SetLayoutVertical()
        {
            float pos = padding.top;
            foreach (RectTransform child in rectChildren)
            {
                Sizes(child, 1, out float min, out float preferred, out float flexible);
                // Each child gets exactly its preferred height; with these settings Unity shrinks
                // children toward their minimum when the group is too short and shares out extra
                // height by flexible size, so they fill the group.
                SetChildAlongAxis(child, 1, pos, preferred);
                pos += preferred;
            }
        }
    }

    public class AspectRatioFitter : UIBehaviour
    {
        public float aspectRatio { get; set; } = 1f;
    }

    public class CanvasScaler : UIBehaviour
    {
        public float matchWidthOrHeight { get; set; }
    }
}
