// Stand-in for Unity's PlayableDirector (UnityEngine.Playables): plays a PlayableAsset (a TimelineAsset here)
// by building its graph and evaluating it once a frame after Update (EngineLoop.PostUpdate), with the clip
// weights, clip times and the track bindings; wrap modes Hold, Loop and None; exposed references by name.
using System;
using System.Collections.Generic;
using UnityEngine.Timeline;

namespace UnityEngine.Playables
{
    public enum DirectorWrapMode
    {
        Hold = 0,
        Loop = 1,
        None = 2
    }

    public enum DirectorUpdateMode
    {
        DSPClock = 0,
        GameTime = 1,
        UnscaledGameTime = 2,
        Manual = 3
    }

    public class PlayableDirector : Behaviour, IExposedPropertyTable
    {
        static readonly List<PlayableDirector> s_WithGraph = new List<PlayableDirector>();
        static bool s_Hooked;

        PlayableAsset m_Asset;
        double m_Time;
        State m_State;

        /// <summary>
        /// What belongs to this director alone. A copy made by Instantiate starts with the original's bindings and
        /// references but no graph of its own.
        /// </summary>
        sealed class State
        {
            public PlayableDirector owner;
            public GraphData graph;
            public bool started;   // OnGraphStart given
            public bool playing;
            public Dictionary<Object, Object> bindings = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            public Dictionary<PropertyName, Object> references = new Dictionary<PropertyName, Object>();
        }

        State S
        {
            get
            {
                if (m_State == null || !ReferenceEquals(m_State.owner, this))
                {
                    var from = m_State;
                    m_State = new State { owner = this };
                    if (from != null)
                    {
                        foreach (var pair in from.bindings) m_State.bindings[pair.Key] = pair.Value;
                        foreach (var pair in from.references) m_State.references[pair.Key] = pair.Value;
                    }
                }
                return m_State;
            }
        }

        GraphData graphData { get { return S.graph; } set { S.graph = value; } }
        bool graphStarted { get { return S.started; } set { S.started = value; } }
        bool playing { get { return S.playing; } set { S.playing = value; } }
        Dictionary<Object, Object> bindings { get { return S.bindings; } }
        Dictionary<PropertyName, Object> references { get { return S.references; } }

        /// <summary>Raised by Stop, and when a None-wrapped director reaches its end.</summary>
        public event Action<PlayableDirector> stopped;

        /// <summary>Changing the asset drops the old graph and puts the time back to 0.</summary>
        public PlayableAsset playableAsset
        {
            get { return m_Asset; }
            set
            {
                if (ReferenceEquals(value, m_Asset)) return;
                DestroyGraph();
                m_Asset = value;
                m_Time = 0;
            }
        }

        /// <summary>Setting it moves the playhead; the graph sees the new time at its next evaluation.</summary>
        public double time
        {
            get { return m_Time; }
            set { m_Time = value; }
        }

        public double duration { get { return m_Asset == null ? 0 : m_Asset.duration; } }

        public PlayState state { get { return playing ? PlayState.Playing : PlayState.Paused; } }

        public DirectorWrapMode extrapolationMode { get; set; } = DirectorWrapMode.Hold;

        public DirectorUpdateMode timeUpdateMode { get; set; } = DirectorUpdateMode.GameTime;

        public PlayableGraph playableGraph { get { return new PlayableGraph(graphData); } }

        public void Play()
        {
            if (m_Asset == null) return;
            if (graphData == null) BuildGraph();
            if (graphData == null) return;
            if (!graphStarted)
            {
                graphStarted = true;
                foreach (var node in graphData.nodes.ToArray()) node.Call((b, p) => b.OnGraphStart(p));
            }
            if (!playing)
            {
                playing = true;
                UpdatePlayStates(0f);
            }
        }

        public void Pause()
        {
            if (m_Asset == null) return;
            if (graphData == null) BuildGraph();
            if (playing)
            {
                playing = false;
                UpdatePlayStates(0f);
            }
        }

        public void Resume()
        {
            if (graphData != null && !playing) Play();
        }

        /// <summary>Ends playback: pause calls, OnGraphStop, OnPlayableDestroy, time back to 0, then stopped.</summary>
        public void Stop()
        {
            bool hadGraph = graphData != null;
            DestroyGraph();
            m_Time = 0;
            if (hadGraph && stopped != null) stopped(this);
        }

        /// <summary>Makes the graph again from the asset as it is now, keeping the time and the play state.</summary>
        public void RebuildGraph()
        {
            bool wasPlaying = playing;
            DestroyGraph();
            if (m_Asset == null) return;
            BuildGraph();
            if (wasPlaying) Play();
        }

        public Object GetGenericBinding(Object key)
        {
            Object value;
            return key != null && bindings.TryGetValue(key, out value) ? value : null;
        }

        public void SetGenericBinding(Object key, Object value)
        {
            if (key == null) return;
            bindings[key] = value;
        }

        public void SetReferenceValue(PropertyName id, Object value) { references[id] = value; }

        public Object GetReferenceValue(PropertyName id, out bool idValid)
        {
            Object value;
            idValid = references.TryGetValue(id, out value);
            return value;
        }

        void OnDestroy()
        {
            DestroyGraph();
        }

        void BuildGraph()
        {
            var data = new GraphData { resolver = this };
            graphData = data;
            graphStarted = false;
            playing = false;
            Playable root = Playable.Null;
            EngineLoop.Guard(() => root = m_Asset.CreatePlayable(new PlayableGraph(data), gameObject));
            if (root.node != null) data.roots.Add(root.node);
            Hook();
            if (!s_WithGraph.Contains(this)) s_WithGraph.Add(this);
        }

        void DestroyGraph()
        {
            var data = graphData;
            if (data == null) return;
            playing = false;
            var nodes = data.nodes.ToArray();
            foreach (var node in nodes)
            {
                if (!node.playing) continue;
                node.playing = false;
                node.Call((b, p) => b.OnBehaviourPause(p, new FrameData()));
            }
            graphData = null;
            if (graphStarted)
            {
                graphStarted = false;
                foreach (var node in nodes) node.Call((b, p) => b.OnGraphStop(p));
            }
            foreach (var node in nodes) node.Call((b, p) => b.OnPlayableDestroy(p));
            foreach (var node in nodes) node.destroyed = true;
            data.valid = false;
            s_WithGraph.Remove(this);
        }

        /// <summary>OnBehaviourPlay / OnBehaviourPause for each playable whose state changes: a mixer plays while
        /// the director plays, a clip's playable while the director plays and the playhead is inside the clip.</summary>
        void UpdatePlayStates(float deltaTime)
        {
            var data = graphData;
            if (data == null) return;
            foreach (var output in data.outputs)
            {
                SetPlaying(output.mixer, playing && output.mixer.active, deltaTime, 1f);
                for (int i = 0; i < output.mixer.inputs.Count; i++)
                {
                    var node = output.mixer.inputs[i];
                    if (node != null) SetPlaying(node, playing && node.active, deltaTime, output.mixer.weights[i]);
                }
            }
        }

        static void SetPlaying(PlayableNode node, bool playing, float deltaTime, float weight)
        {
            if (node.playing == playing) return;
            node.playing = playing;
            var info = new FrameData { deltaTime = deltaTime, weight = weight };
            if (playing) node.Call((b, p) => b.OnBehaviourPlay(p, info));
            else node.Call((b, p) => b.OnBehaviourPause(p, info));
        }

        static void Hook()
        {
            if (s_Hooked) return;
            s_Hooked = true;
            EngineLoop.PostUpdate += UpdateAll;
            EngineLoop.Resetting += () => s_WithGraph.Clear();
        }

        /// <summary>Runs after every Update of a frame, where Unity evaluates its directors.</summary>
        static void UpdateAll()
        {
            foreach (var director in s_WithGraph.ToArray())
            {
                if (director == null)
                {
                    s_WithGraph.Remove(director);
                    continue;
                }
                director.Advance();
            }
        }

        void Advance()
        {
            if (!playing || graphData == null || !isActiveAndEnabled) return;
            if (timeUpdateMode == DirectorUpdateMode.Manual) return;
            float deltaTime = timeUpdateMode == DirectorUpdateMode.UnscaledGameTime ? Time.unscaledDeltaTime : Time.deltaTime;
            double next = m_Time + deltaTime;
            double end = duration;
            if (next >= end)
            {
                if (extrapolationMode == DirectorWrapMode.None)
                {
                    m_Time = end;
                    Evaluate(deltaTime);
                    if (playing) Stop();
                    return;
                }
                next = extrapolationMode == DirectorWrapMode.Loop && end > 0 ? next % end : end;
            }
            m_Time = next;
            Evaluate(deltaTime);
        }

        /// <summary>
        /// One evaluation at the current time: root and mixers take the timeline time; each clip's input weight is
        /// its weight at that time (1 inside, eased linearly, 0 outside; a clip ending at the timeline's end still
        /// counts there) and its playable's time the clip's local time; then play/pause changes, PrepareFrame for
        /// the mixers and the clips inside, and ProcessFrame with the track's binding, the mixer before its clips.
        /// </summary>
        void Evaluate(float deltaTime)
        {
            var data = graphData;
            if (data == null) return;
            double t = m_Time;
            bool atEnd = t >= duration;
            foreach (var root in data.roots) root.time = t;
            foreach (var output in data.outputs)
            {
                output.mixer.time = t;
                for (int i = 0; i < output.clips.Length && i < output.mixer.inputs.Count; i++)
                {
                    var clip = output.clips[i];
                    var node = output.mixer.inputs[i];
                    bool inside = t >= clip.start && (t < clip.end || (atEnd && t <= clip.end));
                    float weight = !inside ? 0f : t < clip.end ? clip.WeightAt(t) : (clip.easeOutDuration > 0 ? 0f : 1f);
                    output.mixer.weights[i] = weight;
                    if (node == null) continue;
                    node.active = inside;
                    if (inside) node.time = clip.ToLocal(t);
                }
            }

            UpdatePlayStates(deltaTime);
            if (graphData != data) return;

            foreach (var output in data.outputs)
            {
                var mixerInfo = new FrameData { deltaTime = deltaTime, weight = 1f };
                output.mixer.Call((b, p) => b.PrepareFrame(p, mixerInfo));
                ForActiveInputs(output, deltaTime, (node, info) => node.Call((b, p) => b.PrepareFrame(p, info)));
            }
            if (graphData != data) return;

            foreach (var output in data.outputs)
            {
                object binding = GetGenericBinding(output.track);
                var mixerInfo = new FrameData { deltaTime = deltaTime, weight = 1f };
                output.mixer.Call((b, p) => b.ProcessFrame(p, mixerInfo, binding));
                ForActiveInputs(output, deltaTime, (node, info) => node.Call((b, p) => b.ProcessFrame(p, info, binding)));
                if (graphData != data) return;
            }
        }

        static void ForActiveInputs(TrackOutput output, float deltaTime, Action<PlayableNode, FrameData> call)
        {
            for (int i = 0; i < output.mixer.inputs.Count; i++)
            {
                var node = output.mixer.inputs[i];
                if (node == null || !node.active) continue;
                call(node, new FrameData { deltaTime = deltaTime, weight = output.mixer.weights[i] });
            }
        }
    }
}
