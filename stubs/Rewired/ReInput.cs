// Stand-in for Rewired's ReInput (players, controllers, mapping, configuration, InputSourceUpdateEvent).
// The Rewired Input Manager data is not here: the host or a test hands over the game's generated
// constants with ReInput.Initialize (actions, categories, players, custom controllers are read from
// them by reflection) and declares element bindings with ReInput.Bind. Input advances once per frame
// on EngineLoop.PreUpdate: InputSourceUpdateEvent fires, controllers latch their set values, the last
// active controller follows the last input, and every player computes its action values.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

namespace Rewired
{
    public static class ReInput
    {
        private class ActionInfo { public int id; public string name; public int categoryId; }

        private class CustomControllerDef { public int sourceId; public string name; public Guid typeGuid; public List<(int id, string name, bool isButton)> elements = new List<(int, string, bool)>(); }

        private class Binding { public ControllerType type; public int categoryId; public int elementId; public string elementName; public int actionId; public AxisRange axisRange; public Pole pole; }

        private static readonly List<ActionInfo> actions = new List<ActionInfo>();
        private static readonly List<InputMapCategory> categories = new List<InputMapCategory>();
        private static readonly List<CustomControllerDef> customDefs = new List<CustomControllerDef>();
        private static readonly List<Binding> bindings = new List<Binding>();
        private static readonly HashSet<(int categoryId, int actionId)> carried = new HashSet<(int, int)>();
        private static readonly Dictionary<(ControllerType, string), int> elementIds = new Dictionary<(ControllerType, string), int>();
        private static readonly HashSet<string> startEnabled = new HashSet<string>();
        private static readonly HashSet<string> warned = new HashSet<string>();
        private static readonly List<(int id, string name)> playerDefs = new List<(int, string)>();

        private static readonly List<Player> playerList = new List<Player>();
        private static readonly List<Joystick> joysticks = new List<Joystick>();
        private static readonly List<CustomController> customControllers = new List<CustomController>();
        private static Keyboard keyboard;
        private static Mouse mouse;
        private static Controller lastActive;
        private static bool hooked, created;
        private static int nextMapId, nextJoystickId, nextCustomId;

        public static bool isReady { get; private set; }

        public static PlayerHelper players { get; } = new PlayerHelper();
        public static ControllerHelper controllers { get; } = new ControllerHelper();
        public static MappingHelper mapping { get; } = new MappingHelper();
        public static ConfigHelper configuration { get; } = new ConfigHelper();

        /// <summary>Fired each frame before input is read; custom controllers' values are set here.</summary>
        public static event Action InputSourceUpdateEvent;

        // ---- stand-in-only API ----

        /// <summary>
        /// Stand-in: hands over the game's Rewired data as its generated constants. actionConsts: the
        /// class whose int constants carry ActionIdFieldInfo (ids, categories; the action name is the
        /// constant's name after "Category_", or the friendly name where the constant is that name made
        /// an identifier). categoryConsts: the class of category-id constants (else ids by order).
        /// playerConsts: the class of PlayerIdFieldInfo constants (else one player, id 0).
        /// customControllerConsts: the class whose nested classes describe custom controllers
        /// (sourceId, name, typeGuid, nested Axis and Button element ids). startEnabledCategories:
        /// the categories whose maps start enabled (default "Default").
        /// </summary>
        public static void Initialize(Type actionConsts, Type categoryConsts = null, Type playerConsts = null,
            Type customControllerConsts = null, params string[] startEnabledCategories)
        {
            Clear();
            Hook();
            if (categoryConsts != null)
                foreach (var f in categoryConsts.GetFields(BindingFlags.Public | BindingFlags.Static))
                    if (f.IsLiteral && f.FieldType == typeof(int))
                        categories.Add(new InputMapCategory { id = (int)f.GetRawConstantValue(), name = f.Name });

            foreach (var f in actionConsts.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var info = f.GetCustomAttribute<Dev.ActionIdFieldInfo>();
                if (info == null || !f.IsLiteral) continue;
                string cat = info.categoryName ?? "Default";
                int catId = CategoryIdOrAdd(cat);
                actions.Add(new ActionInfo { id = (int)f.GetRawConstantValue(), name = ActionNameOf(f.Name, cat, info.friendlyName), categoryId = catId });
            }

            if (playerConsts != null)
                foreach (var f in playerConsts.GetFields(BindingFlags.Public | BindingFlags.Static))
                {
                    var info = f.GetCustomAttribute<Dev.PlayerIdFieldInfo>();
                    if (info != null && f.IsLiteral) playerDefs.Add(((int)f.GetRawConstantValue(), info.friendlyName ?? f.Name));
                }
            if (playerDefs.Count == 0) playerDefs.Add((0, "Player0"));

            if (customControllerConsts != null)
                foreach (var t in customControllerConsts.GetNestedTypes())
                {
                    var def = new CustomControllerDef { name = t.Name };
                    var fs = t.GetField("sourceId"); if (fs != null) def.sourceId = (int)fs.GetValue(null);
                    var fn = t.GetField("name"); if (fn != null) def.name = (string)fn.GetValue(null);
                    var fg = t.GetField("typeGuid"); if (fg != null) def.typeGuid = (Guid)fg.GetValue(null);
                    foreach (var (groupName, isButton) in new[] { ("Axis", false), ("Button", true) })
                    {
                        var g = t.GetNestedType(groupName);
                        if (g == null) continue;
                        foreach (var f in g.GetFields(BindingFlags.Public | BindingFlags.Static))
                            if (f.IsLiteral && f.FieldType == typeof(int))
                            {
                                int id = (int)f.GetRawConstantValue();
                                def.elements.Add((id, f.Name, isButton));
                                elementIds[(ControllerType.Custom, NormalizeName(f.Name))] = id;
                            }
                    }
                    customDefs.Add(def);
                }

            if (startEnabledCategories == null || startEnabledCategories.Length == 0) startEnabledCategories = new[] { "Default" };
            foreach (var c in startEnabledCategories) startEnabled.Add(c);
            isReady = true;
        }

        /// <summary>
        /// Stand-in: binds an element of every controller of a type to an action in the maps of a
        /// category (the Rewired data's bindings). axisRange picks the half of an axis that counts;
        /// axisContribution Negative makes the element drive the action negatively.
        /// </summary>
        public static void Bind(ControllerType controllerType, string categoryName, string elementName, string actionName,
            AxisRange axisRange = AxisRange.Full, Pole axisContribution = Pole.Positive)
        {
            int cat = CategoryId(categoryName), act = ActionId(actionName);
            if (cat < 0 || act < 0) return;
            var b = new Binding { type = controllerType, categoryId = cat, elementId = ElementId(controllerType, elementName), elementName = elementName, actionId = act, axisRange = axisRange, pole = axisContribution };
            bindings.Add(b);
            carried.Add((cat, act));
            foreach (var p in AllPlayers)
                foreach (var m in p.controllers.maps.all)
                    if (m.categoryId == cat && m.controllerType == controllerType) AddElementMap(m, b);
        }

        /// <summary>
        /// Stand-in: the maps of a category carry these actions besides their own category's (the
        /// Rewired data binds them there), so each reads while such a map is enabled. A category or an
        /// action that the constants lack is added to the data. Call it before the players exist.
        /// </summary>
        public static void Carry(string categoryName, params string[] actionNames)
        {
            int cat = CategoryIdOrAdd(categoryName);
            foreach (var actionName in actionNames)
            {
                var a = actions.Find(x => x.name == actionName);
                if (a == null)
                {
                    a = new ActionInfo { id = 0, name = actionName, categoryId = cat };
                    foreach (var x in actions) if (x.id >= a.id) a.id = x.id + 1;
                    actions.Add(a);
                }
                carried.Add((cat, a.id));
            }
        }

        /// <summary>Stand-in: connects a joystick and assigns it to the first player (not the System player).</summary>
        public static Joystick ConnectJoystick(string name, string hardwareName = null, Guid hardwareTypeGuid = default, params Controller.Extension[] extensions)
        {
            EnsureCreated();
            var j = new Joystick(nextJoystickId++, name, hardwareName ?? name, hardwareTypeGuid);
            foreach (var x in extensions) j.AddExtension(x);
            joysticks.Add(j);
            FirstPlayer()?.controllers.AddController(j, true);
            return j;
        }

        /// <summary>Stand-in: disconnects a joystick, removing it from its player.</summary>
        public static void DisconnectJoystick(Joystick joystick)
        {
            if (joystick == null || !joysticks.Remove(joystick)) return;
            joystick.isConnected = false;
            foreach (var p in playerList) p.controllers.RemoveController(joystick);
            if (lastActive == joystick) lastActive = null;
        }

        // ---- helpers used by the other Rewired stand-in types ----

        internal static IEnumerable<Player> AllPlayers { get { EnsureCreated(); return playerList; } }

        internal static string NormalizeName(string n) => n?.Replace(' ', '_');

        internal static int ActionId(string actionName)
        {
            var a = actions.Find(x => x.name == actionName);
            if (a != null) return a.id;
            Warn("Rewired: the action \"" + actionName + "\" does not exist.");
            return -1;
        }

        /// <summary>Whether the maps of a category carry an action: one of its own, or one the data binds there.</summary>
        internal static bool Carries(int categoryId, int actionId) =>
            actions.Find(x => x.id == actionId)?.categoryId == categoryId || carried.Contains((categoryId, actionId));

        internal static int CategoryId(string categoryName)
        {
            var c = categories.Find(x => x.name == categoryName);
            if (c != null) return c.id;
            Warn("Rewired: the map category \"" + categoryName + "\" does not exist.");
            return -1;
        }

        internal static int LayoutId(string layoutName) => 0;   // every controller type has only its "Default" layout, id 0

        internal static bool IsStartEnabled(string categoryName) => startEnabled.Contains(categoryName);

        internal static int ElementId(ControllerType type, string elementName)
        {
            var key = (type, NormalizeName(elementName));
            if (!elementIds.TryGetValue(key, out int id))
            {
                id = 0;
                foreach (var kv in elementIds) if (kv.Key.Item1 == type && kv.Value >= id) id = kv.Value + 1;
                elementIds[key] = id;
            }
            return id;
        }

        internal static string ElementName(ControllerType type, int id)
        {
            foreach (var kv in elementIds) if (kv.Key.Item1 == type && kv.Value == id) return kv.Key.Item2;
            return "Element " + id;
        }

        internal static ControllerMap CreateMap(Controller c, int categoryId, int layoutId, bool enabled)
        {
            var m = new ControllerMap { id = nextMapId++, categoryId = categoryId, layoutId = layoutId, enabled = enabled, controller = c };
            foreach (var b in bindings)
                if (b.type == c.type && b.categoryId == categoryId) AddElementMap(m, b);
            return m;
        }

        private static void AddElementMap(ControllerMap m, Binding b)
        {
            m.elementMaps.Add(new ActionElementMap { actionId = b.actionId, elementIdentifierId = b.elementId, elementIdentifierName = b.elementName, axisRange = b.axisRange, axisContribution = b.pole, controllerMap = m });
        }

        private static string ActionNameOf(string constName, string category, string friendlyName)
        {
            string suffix = constName.StartsWith(category + "_") ? constName.Substring(category.Length + 1) : constName;
            if (!string.IsNullOrEmpty(friendlyName))
            {
                // The constant is the action name made an identifier (Channel- -> Channel_, a clash gets a digit).
                var sb = new System.Text.StringBuilder();
                foreach (char ch in friendlyName) sb.Append(char.IsLetterOrDigit(ch) ? ch : '_');
                string ident = sb.ToString();
                if (suffix == ident || (suffix.StartsWith(ident) && suffix.Length > ident.Length && IsDigits(suffix.Substring(ident.Length))))
                    return friendlyName;
            }
            return suffix;
        }

        private static bool IsDigits(string s) { foreach (char c in s) if (!char.IsDigit(c)) return false; return true; }

        private static int CategoryIdOrAdd(string name)
        {
            var c = categories.Find(x => x.name == name);
            if (c != null) return c.id;
            int id = 0;
            foreach (var x in categories) if (x.id >= id) id = x.id + 1;
            categories.Add(new InputMapCategory { id = id, name = name });
            return id;
        }

        private static void Warn(string message)
        {
            if (warned.Add(message)) Debug.LogWarning(message);
        }

        private static Player FirstPlayer()
        {
            foreach (var p in AllPlayers) if (p.id != 9999999) return p;
            return null;
        }

        private static void EnsureCreated()
        {
            if (created) return;
            created = true;
            Hook();
            if (playerDefs.Count == 0) playerDefs.Add((0, "Player0"));
            foreach (var (id, name) in playerDefs) playerList.Add(new Player(id, name));
            keyboard = new Keyboard();
            mouse = new Mouse();
            var first = FirstPlayer();
            first?.controllers.AddController(keyboard, false);
            first?.controllers.AddController(mouse, false);
        }

        private static void Hook()
        {
            if (hooked) return;
            hooked = true;
            EngineLoop.PreUpdate += Update;
            EngineLoop.Resetting += Clear;
        }

        private static void Update()
        {
            if (!created) return;
            InputSourceUpdateEvent?.Invoke();
            var all = new List<Controller> { keyboard, mouse };
            all.AddRange(joysticks);
            all.AddRange(customControllers);
            foreach (var c in all)
            {
                if (!c.Latch()) continue;
                lastActive = c;
                foreach (var p in playerList) p.controllers.SetLastActive(c);
            }
            foreach (var p in playerList) p.Update();
        }

        private static void Clear()
        {
            actions.Clear(); categories.Clear(); customDefs.Clear(); bindings.Clear(); carried.Clear(); elementIds.Clear();
            startEnabled.Clear(); warned.Clear(); playerDefs.Clear(); playerList.Clear(); joysticks.Clear();
            customControllers.Clear(); keyboard = null; mouse = null; lastActive = null;
            created = false; isReady = false; nextMapId = nextJoystickId = nextCustomId = 0;
            InputSourceUpdateEvent = null;
        }

        public class PlayerHelper
        {
            public Player GetPlayer(int playerId)
            {
                foreach (var p in AllPlayers) if (p.id == playerId) return p;
                return null;
            }
        }

        public class ControllerHelper
        {
            public Keyboard Keyboard { get { EnsureCreated(); return keyboard; } }
            public Mouse Mouse { get { EnsureCreated(); return mouse; } }

            public Controller GetLastActiveController() => lastActive;

            public ControllerType GetLastActiveControllerType() => lastActive != null ? lastActive.type : ControllerType.Keyboard;

            public CustomController CreateCustomController(int sourceId)
            {
                EnsureCreated();
                var def = customDefs.Find(d => d.sourceId == sourceId);
                if (def == null)
                {
                    Warn("Rewired: no custom controller with source id " + sourceId + ".");
                    return null;
                }
                var c = new CustomController(nextCustomId++, sourceId, def.name, def.typeGuid);
                foreach (var (id, name, isButton) in def.elements) c.DefineElement(id, name, isButton);
                customControllers.Add(c);
                return c;
            }

            public void DestroyCustomController(CustomController controller)
            {
                if (controller == null || !customControllers.Remove(controller)) return;
                controller.isConnected = false;
                foreach (var p in playerList) p.controllers.RemoveController(controller);
                if (lastActive == controller) lastActive = null;
            }
        }

        public class MappingHelper
        {
            public IEnumerable<InputMapCategory> MapCategories => categories.ToArray();
        }

        public class ConfigHelper
        {
            public bool ignoreInputWhenAppNotInFocus { get; set; } = true;
        }
    }
}
