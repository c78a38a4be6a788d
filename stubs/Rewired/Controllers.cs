// Stand-in for Rewired's controllers (Controller, Joystick, Keyboard, Mouse, CustomController,
// ControllerType): each keeps its elements' values, which the host or a test sets (and the game's
// bots through CustomController); ReInput latches them once per frame.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public enum ControllerType { Keyboard = 0, Mouse = 1, Joystick = 2, Custom = 20 }

    public abstract class Controller
    {
        /// <summary>Base of the optional hardware extensions (DualShock 4, DualSense, PS4 pad).</summary>
        public abstract class Extension { }

        /// <summary>One button or axis of a controller.</summary>
        public class Element
        {
            public int id;
            public string name;
            internal bool isButton;
            internal float raw;      // last value set (stand-in input)
            internal float prev;     // value in the previous frame
            public float value;      // value in this frame

            internal Element(int id, string name, bool isButton) { this.id = id; this.name = name; this.isButton = isButton; }
        }

        private readonly List<Element> elements = new List<Element>();
        private readonly List<Extension> extensions = new List<Extension>();

        public int id { get; internal set; }
        public string name { get; internal set; }
        public string hardwareName { get; internal set; }
        public Guid hardwareTypeGuid { get; internal set; }
        public ControllerType type { get; }
        public bool enabled { get; set; } = true;
        public bool isConnected { get; internal set; } = true;

        public IList<Element> Elements => elements;

        protected Controller(ControllerType type, int id, string name, string hardwareName, Guid hardwareTypeGuid)
        {
            this.type = type;
            this.id = id;
            this.name = name;
            this.hardwareName = hardwareName;
            this.hardwareTypeGuid = hardwareTypeGuid;
        }

        public Element GetElementById(int elementIdentifierId) => elements.Find(e => e.id == elementIdentifierId);

        /// <summary>Held state of the button at this index among the controller's buttons.</summary>
        public bool GetButton(int index)
        {
            int i = 0;
            foreach (var e in elements)
            {
                if (!e.isButton) continue;
                if (i++ == index) return e.value != 0f;
            }
            return false;
        }

        public T GetExtension<T>() where T : class
        {
            foreach (var x in extensions)
                if (x is T t) return t;
            return null;
        }

        // ---- stand-in-only API ----

        /// <summary>Stand-in: attaches a hardware extension (e.g. a DualShock4Extension) to this controller.</summary>
        public void AddExtension(Extension extension) { extensions.Add(extension); }

        /// <summary>Stand-in: declares an element (its id is what ActionElementMap.elementIdentifierId names).</summary>
        public Element DefineElement(int elementIdentifierId, string elementName, bool isButton)
        {
            var e = GetElementById(elementIdentifierId);
            if (e == null) { e = new Element(elementIdentifierId, elementName, isButton); elements.Add(e); }
            return e;
        }

        /// <summary>Stand-in: holds a button down or releases it (by element name; unknown names are declared).</summary>
        public void SetButton(string elementName, bool pressed) { FindOrAdd(elementName, true).raw = pressed ? 1f : 0f; }

        /// <summary>Stand-in: holds a button down or releases it (by element id; unknown ids are declared).</summary>
        public void SetButton(int elementIdentifierId, bool pressed)
        {
            (GetElementById(elementIdentifierId) ?? DefineElement(elementIdentifierId, ReInput.ElementName(type, elementIdentifierId), true)).raw = pressed ? 1f : 0f;
        }

        /// <summary>Stand-in: sets an axis value, -1..1 (by element name; unknown names are declared).</summary>
        public void SetAxis(string elementName, float value) { FindOrAdd(elementName, false).raw = value; }

        /// <summary>Stand-in: sets an axis value, -1..1 (by element id; unknown ids are declared).</summary>
        public void SetAxis(int elementIdentifierId, float value)
        {
            (GetElementById(elementIdentifierId) ?? DefineElement(elementIdentifierId, ReInput.ElementName(type, elementIdentifierId), false)).raw = value;
        }

        internal Element FindElement(string elementName)
        {
            string n = ReInput.NormalizeName(elementName);
            return elements.Find(e => ReInput.NormalizeName(e.name) == n);
        }

        private Element FindOrAdd(string elementName, bool isButton)
        {
            var e = FindElement(elementName);
            if (e == null)
            {
                e = new Element(ReInput.ElementId(type, elementName), elementName, isButton);
                elements.Add(e);
            }
            return e;
        }

        /// <summary>Moves this frame's set values in; true if an element changed to a non-zero value.</summary>
        internal bool Latch()
        {
            bool active = false;
            foreach (var e in elements)
            {
                e.prev = e.value;
                e.value = enabled ? e.raw : 0f;
                if (e.value != 0f && e.value != e.prev) active = true;
            }
            return active;
        }
    }

    public class Joystick : Controller
    {
        // Stand-in state: the motor levels last set.
        public float leftMotorLevel, rightMotorLevel;

        internal Joystick(int id, string name, string hardwareName, Guid hardwareTypeGuid)
            : base(ControllerType.Joystick, id, name, hardwareName, hardwareTypeGuid) { }

        public void SetVibration(float leftMotorLevel, float rightMotorLevel)
        {
            this.leftMotorLevel = leftMotorLevel;
            this.rightMotorLevel = rightMotorLevel;
        }
    }

    public class Keyboard : Controller
    {
        internal Keyboard() : base(ControllerType.Keyboard, 0, "Keyboard", "Keyboard", Guid.Empty) { }
    }

    public class Mouse : Controller
    {
        internal Mouse() : base(ControllerType.Mouse, 0, "Mouse", "Mouse", Guid.Empty) { }
    }

    public class CustomController : Controller
    {
        internal readonly int sourceControllerId;

        internal CustomController(int id, int sourceControllerId, string name, Guid typeGuid)
            : base(ControllerType.Custom, id, name, name, typeGuid)
        {
            this.sourceControllerId = sourceControllerId;
        }

        public void SetButtonValue(string name, bool value) { SetButton(name, value); }
        public void SetAxisValue(string name, float value) { SetAxis(name, value); }
    }
}
