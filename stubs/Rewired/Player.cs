// Stand-in for Rewired's Player: reads actions by id or name from its controllers' enabled maps and
// from values the host or a test sets on it; an action reads only while an enabled map of the player
// carries it (ReInput.Carries). Values are computed once per frame (ReInput), so Down/Up last one frame.
using System;
using System.Collections.Generic;

namespace Rewired
{
    public delegate void PlayerActiveControllerChangedDelegate(Player player, Controller controller);

    public class Player
    {
        private const float ButtonThreshold = 0.5f;

        private readonly Dictionary<int, float> setValues = new Dictionary<int, float>();
        private readonly HashSet<int> taps = new HashSet<int>();
        private readonly Dictionary<int, float> cur = new Dictionary<int, float>();
        private readonly Dictionary<int, float> prev = new Dictionary<int, float>();

        internal int id { get; }
        internal string name { get; }
        public ControllerHelper controllers { get; }

        internal Player(int id, string name)
        {
            this.id = id;
            this.name = name;
            controllers = new ControllerHelper(this);
        }

        public bool GetButton(int actionId) => Value(cur, actionId) > ButtonThreshold;
        public bool GetButton(string actionName) => GetButton(ReInput.ActionId(actionName));
        public bool GetButtonDown(int actionId) => Value(cur, actionId) > ButtonThreshold && !(Value(prev, actionId) > ButtonThreshold);
        public bool GetButtonDown(string actionName) => GetButtonDown(ReInput.ActionId(actionName));
        public bool GetButtonUp(int actionId) => !(Value(cur, actionId) > ButtonThreshold) && Value(prev, actionId) > ButtonThreshold;
        public bool GetButtonUp(string actionName) => GetButtonUp(ReInput.ActionId(actionName));
        /// <summary>
        /// Returns the frame's combined value as it stands, so GetAxis and GetAxisRaw always agree
        /// here. Rewired's real GetAxis applies the action's Input Behavior settings, such as
        /// sensitivity and gravity, which GetAxisRaw leaves out.
        /// </summary>
        public float GetAxis(int actionId) => Value(cur, actionId);
        public float GetAxis(string actionName) => GetAxis(ReInput.ActionId(actionName));
        public float GetAxisRaw(int actionId) => Value(cur, actionId);
        public float GetAxisRaw(string actionName) => GetAxisRaw(ReInput.ActionId(actionName));

        public bool GetAnyButton()
        {
            foreach (var v in cur.Values)
                if (v > ButtonThreshold) return true;
            return false;
        }

        /// <summary>Sets one vibration motor (0 = left/weak, 1 = right/strong) of every joystick of this player.</summary>
        public void SetVibration(int motorIndex, float motorLevel)
        {
            foreach (var j in controllers.Joysticks)
            {
                if (motorIndex == 0) j.leftMotorLevel = motorLevel;
                else if (motorIndex == 1) j.rightMotorLevel = motorLevel;
            }
        }

        public void StopVibration()
        {
            foreach (var j in controllers.Joysticks) j.SetVibration(0f, 0f);
        }

        // ---- stand-in-only API: the host or a test gives input straight to an action ----

        /// <summary>Stand-in: holds the action's button down (true) or releases it (false).</summary>
        public void SetButton(string actionName, bool pressed) { SetButton(ReInput.ActionId(actionName), pressed); }
        public void SetButton(int actionId, bool pressed) { SetAxis(actionId, pressed ? 1f : 0f); }

        /// <summary>Stand-in: presses the action's button for exactly the next frame.</summary>
        public void Tap(string actionName) { Tap(ReInput.ActionId(actionName)); }
        public void Tap(int actionId) { if (actionId >= 0) taps.Add(actionId); }

        /// <summary>Stand-in: sets the action's axis value (-1..1) until changed.</summary>
        public void SetAxis(string actionName, float value) { SetAxis(ReInput.ActionId(actionName), value); }
        public void SetAxis(int actionId, float value)
        {
            if (actionId < 0) return;
            if (value == 0f) setValues.Remove(actionId); else setValues[actionId] = value;
        }

        private static float Value(Dictionary<int, float> d, int actionId) => d.TryGetValue(actionId, out var v) ? v : 0f;

        /// <summary>Computes this frame's action values from the set values and the enabled maps.</summary>
        internal void Update()
        {
            prev.Clear();
            foreach (var kv in cur) prev[kv.Key] = kv.Value;
            cur.Clear();

            var enabledCategories = new HashSet<int>();
            foreach (var m in controllers.maps.GetAllMaps())
            {
                if (!m.enabled || !m.controller.enabled) continue;
                enabledCategories.Add(m.categoryId);
                foreach (var aem in m.elementMaps) Combine(aem.actionId, aem.Value());
            }
            foreach (var kv in setValues) Combine(kv.Key, kv.Value);
            foreach (var a in taps) Combine(a, 1f);
            taps.Clear();

            // Gate: an action that no enabled map carries reads as zero.
            foreach (var a in new List<int>(cur.Keys))
            {
                bool carried = false;
                foreach (var c in enabledCategories) carried |= ReInput.Carries(c, a);
                if (!carried) cur.Remove(a);
            }
        }

        private void Combine(int actionId, float v)
        {
            if (v == 0f) return;
            if (!cur.TryGetValue(actionId, out var old) || Math.Abs(v) > Math.Abs(old)) cur[actionId] = v;
        }

        public class ControllerHelper
        {
            private readonly Player player;
            internal readonly List<Controller> list = new List<Controller>();
            private readonly List<PlayerActiveControllerChangedDelegate> lastActiveDelegates = new List<PlayerActiveControllerChangedDelegate>();
            internal Controller lastActive;

            public MapHelper maps { get; }

            internal ControllerHelper(Player player)
            {
                this.player = player;
                maps = new MapHelper(this);
            }

            public IList<Joystick> Joysticks
            {
                get
                {
                    var r = new List<Joystick>();
                    foreach (var c in list) if (c is Joystick j) r.Add(j);
                    return r;
                }
            }

            public Mouse Mouse => list.Find(c => c is Mouse) as Mouse;

            public Controller GetController(ControllerType controllerType, int controllerId) =>
                list.Find(c => c.type == controllerType && c.id == controllerId);

            public Controller GetLastActiveController() => lastActive;

            public Controller GetLastActiveController(ControllerType controllerType)
            {
                if (lastActive != null && lastActive.type == controllerType) return lastActive;
                return lastByType.TryGetValue(controllerType, out var c) && list.Contains(c) ? c : null;
            }

            private readonly Dictionary<ControllerType, Controller> lastByType = new Dictionary<ControllerType, Controller>();

            public void AddController(Controller controller, bool removeFromOtherPlayers)
            {
                if (controller == null || list.Contains(controller)) return;
                if (removeFromOtherPlayers)
                {
                    foreach (var p in ReInput.AllPlayers)
                        if (p != player) p.controllers.RemoveController(controller);
                }
                list.Add(controller);
                maps.CreateMaps(controller);
            }

            public void AddLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                if (callback != null) lastActiveDelegates.Add(callback);
            }

            public void RemoveLastActiveControllerChangedDelegate(PlayerActiveControllerChangedDelegate callback)
            {
                lastActiveDelegates.Remove(callback);
            }

            internal void RemoveController(Controller controller)
            {
                if (!list.Remove(controller)) return;
                maps.RemoveMaps(controller);
                if (lastActive == controller) lastActive = null;
            }

            internal void SetLastActive(Controller controller)
            {
                if (!list.Contains(controller)) return;
                lastByType[controller.type] = controller;
                if (lastActive == controller) return;
                lastActive = controller;
                foreach (var d in lastActiveDelegates.ToArray()) d(player, controller);
            }

            public class MapHelper
            {
                private readonly ControllerHelper helper;
                internal readonly List<ControllerMap> all = new List<ControllerMap>();

                public ControllerMapEnabler mapEnabler { get; } = new ControllerMapEnabler();

                internal MapHelper(ControllerHelper helper) { this.helper = helper; }

                public IEnumerable<ControllerMap> GetAllMaps() => all.ToArray();

                public ControllerMap GetMap(int mapId) => all.Find(m => m.id == mapId);

                /// <summary>Enables or disables every map of this player in the named category.</summary>
                public void SetMapsEnabled(bool state, string categoryName)
                {
                    int cat = ReInput.CategoryId(categoryName);
                    if (cat < 0) return;
                    foreach (var m in all)
                        if (m.categoryId == cat) m.enabled = state;
                }

                /// <summary>Loads (or reloads) the map of a category and layout for one of this player's controllers.</summary>
                public void LoadMap(ControllerType controllerType, int controllerId, string categoryName, string layoutName, bool startEnabled)
                {
                    var c = helper.GetController(controllerType, controllerId);
                    int cat = ReInput.CategoryId(categoryName);
                    if (c == null || cat < 0) return;
                    all.RemoveAll(m => m.controller == c && m.categoryId == cat);
                    all.Add(ReInput.CreateMap(c, cat, ReInput.LayoutId(layoutName), startEnabled));
                }

                public ActionElementMap GetFirstElementMapWithAction(string actionName, bool skipDisabledMaps) =>
                    First(null, null, ReInput.ActionId(actionName), skipDisabledMaps);

                public ActionElementMap GetFirstElementMapWithAction(Controller controller, string actionName, bool skipDisabledMaps) =>
                    controller == null ? null : First(controller, null, ReInput.ActionId(actionName), skipDisabledMaps);

                public ActionElementMap GetFirstElementMapWithAction(ControllerType controllerType, string actionName, bool skipDisabledMaps) =>
                    First(null, controllerType, ReInput.ActionId(actionName), skipDisabledMaps);

                public IEnumerable<ActionElementMap> ElementMapsWithAction(int actionId, bool skipDisabledMaps)
                {
                    var r = new List<ActionElementMap>();
                    foreach (var m in all)
                    {
                        if (skipDisabledMaps && !m.enabled) continue;
                        foreach (var aem in m.elementMaps)
                            if (aem.actionId == actionId) r.Add(aem);
                    }
                    return r;
                }

                private ActionElementMap First(Controller controller, ControllerType? type, int actionId, bool skipDisabledMaps)
                {
                    if (actionId < 0) return null;
                    foreach (var m in all)
                    {
                        if (skipDisabledMaps && !m.enabled) continue;
                        if (controller != null && m.controller != controller) continue;
                        if (type.HasValue && m.controllerType != type.Value) continue;
                        foreach (var aem in m.elementMaps)
                            if (aem.actionId == actionId) return aem;
                    }
                    return null;
                }

                /// <summary>
                /// Gives a newly added controller a map per category; a category starts enabled as the
                /// player's other maps of it are (as the start settings say when the player has none).
                /// </summary>
                internal void CreateMaps(Controller c)
                {
                    bool hasMaps = all.Count > 0;
                    foreach (var cat in ReInput.mapping.MapCategories)
                    {
                        bool on = hasMaps ? all.Exists(m => m.categoryId == cat.id && m.enabled) : ReInput.IsStartEnabled(cat.name);
                        all.Add(ReInput.CreateMap(c, cat.id, 0, on));
                    }
                }

                internal void RemoveMaps(Controller c) { all.RemoveAll(m => m.controller == c); }
            }
        }
    }
}
