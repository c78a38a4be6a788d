// Stand-in for Rewired's mapping data (ControllerMap, ActionElementMap, InputMapCategory, AxisRange,
// Pole, ControllerMapEnabler): a player's map per controller and category, enabled or not, holding
// the element-to-action bindings that the host or a test declares with ReInput.Bind.
using System.Collections.Generic;

namespace Rewired
{
    public enum AxisRange { Full = 0, Positive = 1, Negative = 2 }

    public enum Pole { Positive = 0, Negative = 1 }

    public class InputMapCategory
    {
        public int id { get; internal set; }
        public string name { get; internal set; }
    }

    public class ControllerMap
    {
        internal readonly List<ActionElementMap> elementMaps = new List<ActionElementMap>();

        public int id { get; internal set; }
        public int categoryId { get; internal set; }
        public int layoutId { get; internal set; }
        public bool enabled { get; set; }
        public Controller controller { get; internal set; }
        public ControllerType controllerType => controller.type;
    }

    public class ActionElementMap
    {
        public int actionId { get; internal set; }
        public int elementIdentifierId { get; internal set; }
        public string elementIdentifierName { get; internal set; }
        public AxisRange axisRange { get; internal set; }
        public Pole axisContribution { get; internal set; }
        public ControllerMap controllerMap { get; internal set; }
        public Controller controller => controllerMap?.controller;

        /// <summary>This element's contribution to its action in this frame.</summary>
        internal float Value()
        {
            var e = controller.GetElementById(elementIdentifierId);
            if (e == null) return 0f;
            float v = e.value;
            if (axisRange == AxisRange.Positive) v = v > 0f ? v : 0f;
            else if (axisRange == AxisRange.Negative) v = v < 0f ? -v : 0f;
            return axisContribution == Pole.Negative ? -v : v;
        }
    }

    /// <summary>A player's map enabler; its rule sets come from the Rewired data, which is not here, so the list starts empty.</summary>
    public class ControllerMapEnabler
    {
        public class RuleSet
        {
            public string tag;
        }

        public List<RuleSet> ruleSets { get; } = new List<RuleSet>();

        public void Apply() { }
    }
}
