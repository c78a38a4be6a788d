// Stand-in for Unity's Playables API (UnityEngine.Playables): Playable, ScriptPlayable<T>, PlayableGraph,
// PlayableBehaviour, FrameData, PlayableAsset, PlayState. A graph is a plain list of nodes; the
// PlayableDirector (PlayableDirector.cs) builds it from a TimelineAsset and evaluates it each frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Playables
{
    /// <summary>
    /// Handles are thin structs around a PlayableNode, and the graph behind them is a GraphData
    /// holding a node list, root nodes and track outputs. ScriptPlayable.Create adds a node through
    /// GraphData.NewNode and fires OnPlayableCreate before returning. When a template is given, the
    /// new behaviour is a reflection copy made by BehaviourCloner, which copies arrays and lists
    /// element by element up to a fixed depth. Every behaviour callback goes through
    /// PlayableNode.Call, which skips nodes with no behaviour or that are destroyed, and the
    /// extension methods throw on a null or destroyed handle.
    /// </summary>
    public enum PlayState
    {
        Paused,
        Playing
    }

    /// <summary>What a behaviour gets with each frame call.</summary>
    public struct FrameData
    {
        public float deltaTime { get; internal set; }
        public float weight { get; internal set; }
    }

    public interface IPlayableAsset
    {
        Playable CreatePlayable(PlayableGraph graph, GameObject owner);
        double duration { get; }
    }

    public abstract class PlayableAsset : ScriptableObject, IPlayableAsset
    {
        public abstract Playable CreatePlayable(PlayableGraph graph, GameObject owner);

        /// <summary>Unity's default: an asset without a length of its own lasts for ever.</summary>
        public virtual double duration { get { return double.PositiveInfinity; } }
    }

    public abstract class PlayableBehaviour
    {
        public virtual void OnGraphStart(Playable playable) { }
        public virtual void OnGraphStop(Playable playable) { }
        public virtual void OnPlayableCreate(Playable playable) { }
        public virtual void OnPlayableDestroy(Playable playable) { }
        public virtual void OnBehaviourPlay(Playable playable, FrameData info) { }
        public virtual void OnBehaviourPause(Playable playable, FrameData info) { }
        public virtual void PrepareFrame(Playable playable, FrameData info) { }
        public virtual void ProcessFrame(Playable playable, FrameData info, object playerData) { }
    }

    /// <summary>One playable of a graph: its behaviour (if any), inputs with weights, time and play state.</summary>
    internal sealed class PlayableNode
    {
        public GraphData graph;
        public PlayableBehaviour behaviour;
        public readonly List<PlayableNode> inputs = new List<PlayableNode>();
        public readonly List<float> weights = new List<float>();
        public double time;
        public bool active = true;   // wanted playing (a clip inside its range, a mixer always)
        public bool playing;         // OnBehaviourPlay given and not yet paused
        public bool destroyed;

        public void SetInputCount(int count)
        {
            while (inputs.Count < count) { inputs.Add(null); weights.Add(0f); }
        }

        public void Connect(PlayableNode source, int port)
        {
            SetInputCount(port + 1);
            inputs[port] = source;
        }

        /// <summary>Calls a behaviour method; like Unity, an exception is logged (EngineLoop.CaughtExceptions) and the frame goes on.</summary>
        public void Call(Action<PlayableBehaviour, Playable> call)
        {
            if (behaviour == null || destroyed) return;
            EngineLoop.Guard(() => call(behaviour, new Playable(this)));
        }
    }

    /// <summary>The data behind a PlayableGraph handle.</summary>
    internal sealed class GraphData
    {
        public IExposedPropertyTable resolver;
        public readonly List<PlayableNode> nodes = new List<PlayableNode>();
        public readonly List<PlayableNode> roots = new List<PlayableNode>();
        public readonly List<UnityEngine.Timeline.TrackOutput> outputs = new List<UnityEngine.Timeline.TrackOutput>();
        public bool valid = true;

        public PlayableNode NewNode(PlayableBehaviour behaviour, int inputCount)
        {
            var node = new PlayableNode { graph = this, behaviour = behaviour };
            node.SetInputCount(inputCount);
            nodes.Add(node);
            return node;
        }
    }

    public struct PlayableGraph
    {
        internal GraphData data;

        internal PlayableGraph(GraphData data) { this.data = data; }

        public bool IsValid() { return data != null && data.valid; }

        public IExposedPropertyTable GetResolver() { return data == null ? null : data.resolver; }

        public Playable GetRootPlayable(int index)
        {
            if (data == null || index < 0 || index >= data.roots.Count) return Playable.Null;
            return new Playable(data.roots[index]);
        }
    }

    public struct Playable
    {
        internal PlayableNode node;

        internal Playable(PlayableNode node) { this.node = node; }

        public static Playable Null { get { return default(Playable); } }

        internal PlayableNode Node
        {
            get
            {
                if (node == null || node.destroyed) throw new InvalidOperationException("This playable is null or destroyed.");
                return node;
            }
        }
    }

    public struct ScriptPlayable<T> where T : PlayableBehaviour, new()
    {
        internal PlayableNode node;

        internal ScriptPlayable(PlayableNode node) { this.node = node; }

        public static ScriptPlayable<T> Create(PlayableGraph graph, int inputCount)
        {
            return Make(graph, new T(), inputCount);
        }

        /// <summary>The behaviour is a copy of the template, made the way Unity's serializer would copy it.</summary>
        public static ScriptPlayable<T> Create(PlayableGraph graph, T template)
        {
            return Make(graph, template == null ? new T() : BehaviourCloner.Clone(template), 0);
        }

        static ScriptPlayable<T> Make(PlayableGraph graph, T behaviour, int inputCount)
        {
            if (!graph.IsValid()) throw new InvalidOperationException("Cannot create a playable in an invalid graph.");
            var node = graph.data.NewNode(behaviour, inputCount);
            // Unity calls OnPlayableCreate while the playable is being created, before Create returns.
            node.Call((b, p) => b.OnPlayableCreate(p));
            return new ScriptPlayable<T>(node);
        }

        public T GetBehaviour() { return node == null ? null : node.behaviour as T; }

        public static implicit operator Playable(ScriptPlayable<T> playable) { return new Playable(playable.node); }

        public static explicit operator ScriptPlayable<T>(Playable playable)
        {
            if (playable.node != null && !(playable.node.behaviour is T))
                throw new InvalidCastException("Incompatible handle: cannot cast this playable to ScriptPlayable<" + typeof(T).Name + ">.");
            return new ScriptPlayable<T>(playable.node);
        }
    }

    public static class PlayableExtensions
    {
        public static int GetInputCount(this Playable playable) { return playable.Node.inputs.Count; }

        public static Playable GetInput(this Playable playable, int inputIndex)
        {
            var node = playable.Node;
            if (inputIndex < 0 || inputIndex >= node.inputs.Count) return Playable.Null;
            return new Playable(node.inputs[inputIndex]);
        }

        public static float GetInputWeight(this Playable playable, int inputIndex)
        {
            var node = playable.Node;
            if (inputIndex < 0 || inputIndex >= node.weights.Count) return 0f;
            return node.weights[inputIndex];
        }

        public static PlayableGraph GetGraph(this Playable playable) { return new PlayableGraph(playable.Node.graph); }

        public static double GetTime(this Playable playable) { return playable.Node.time; }
    }

    /// <summary>
    /// Copies a template behaviour the way Unity's serializer does: a fresh instance (so fields Unity does not
    /// serialize keep their initial values), then every field Unity would serialize (public or [SerializeField],
    /// not [NonSerialized], of a type it can store) copied. Lists, arrays and the game's own [Serializable]
    /// classes get copies of their own; Unity objects and Unity's own types are shared.
    /// </summary>
    internal static class BehaviourCloner
    {
        public static T Clone<T>(T template) where T : class
        {
            return (T)CloneObject(template, 0);
        }

        static object CloneObject(object source, int depth)
        {
            var type = source.GetType();
            var copy = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true)
                : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (var field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsDefined(typeof(NonSerializedAttribute), false) || field.IsInitOnly) continue;
                    if (!field.IsPublic && !field.IsDefined(typeof(SerializeField), true)) continue;
                    if (!IsSerializable(field.FieldType, true)) continue;
                    field.SetValue(copy, CloneValue(field.GetValue(source), depth));
                }
            }
            return copy;
        }

        static bool IsUnityType(Type type)
        {
            return type.Namespace != null && (type.Namespace == "UnityEngine" || type.Namespace.StartsWith("UnityEngine."));
        }

        static bool IsSerializable(Type type, bool allowContainer)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
            if (typeof(Object).IsAssignableFrom(type) || IsUnityType(type)) return true;
            if (allowContainer && type.IsArray && type.GetArrayRank() == 1) return IsSerializable(type.GetElementType(), false);
            if (allowContainer && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                return IsSerializable(type.GetGenericArguments()[0], false);
            if (type.Assembly == typeof(object).Assembly || typeof(Delegate).IsAssignableFrom(type)) return false;
            return type.IsDefined(typeof(SerializableAttribute), false);
        }

        static object CloneValue(object value, int depth)
        {
            if (value == null || depth > 8) return value;
            var type = value.GetType();
            if (type.IsValueType || value is string || value is Object || IsUnityType(type)) return value;
            if (type.IsArray)
            {
                var array = (Array)value;
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CloneValue(array.GetValue(i), depth + 1), i);
                return copy;
            }
            if (value is IList list)
            {
                var copy = (IList)Activator.CreateInstance(type);
                foreach (var item in list) copy.Add(CloneValue(item, depth + 1));
                return copy;
            }
            return CloneObject(value, depth + 1);
        }
    }
}
