// Stand-in for Unity's Timeline package (UnityEngine.Timeline): TimelineAsset with its tracks, TrackAsset with
// its clips, TimelineClip, GroupTrack, ClipCaps, ITimelineClipAsset and the track attributes. Timelines are
// made in code (CreateTrack, CreateClip, CreateDefaultClip); TimelineAsset.CreatePlayable builds the graph
// that PlayableDirector evaluates: per output track the track's mixer, per clip its asset's playable.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.Playables;

namespace UnityEngine.Timeline
{
    [Flags]
    public enum ClipCaps
    {
        None = 0,
        Blending = 1 << 4,
        All = ~None
    }

    public interface ITimelineClipAsset
    {
        ClipCaps clipCaps { get; }
    }

    /// <summary>Lets a track tell the editor which properties it animates; nothing is collected here.</summary>
    public interface IPropertyCollector
    {
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackColorAttribute : Attribute
    {
        public TrackColorAttribute(float r, float g, float b) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class TrackClipTypeAttribute : Attribute
    {
        internal readonly Type inspectedType;
        public TrackClipTypeAttribute(Type clipClass) { inspectedType = clipClass; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class TrackBindingTypeAttribute : Attribute
    {
        internal readonly Type type;
        public TrackBindingTypeAttribute(Type type) { this.type = type; }
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Field)]
    public class NotKeyableAttribute : Attribute
    {
    }

    public class TimelineClip
    {
        /// <summary>Length given to a new clip whose asset has no finite duration of its own (Unity's default).</summary>
        internal const double DefaultDuration = 5.0;

        double m_Start;
        double m_Duration;
        internal TrackAsset m_ParentTrack;

        internal TimelineClip(TrackAsset parent) { m_ParentTrack = parent; }

        public Object asset { get; set; }
        public string displayName { get; set; }

        public double start
        {
            get { return m_Start; }
            set { m_Start = Math.Max(0, value); }
        }

        public double duration
        {
            get { return m_Duration; }
            set { m_Duration = Math.Max(0, value); }
        }

        public double end { get { return m_Start + m_Duration; } }

        public double easeInDuration { get; set; }
        public double easeOutDuration { get; set; }

        /// <summary>The clip's weight at a timeline time: 1 inside, 0 outside, ramped linearly over the eases.</summary>
        internal float WeightAt(double time)
        {
            if (time < start || time >= end) return 0f;
            double weight = 1;
            double ease = Math.Min(easeInDuration, duration);
            if (ease > 0 && time - start < ease) weight = (time - start) / ease;
            ease = Math.Min(easeOutDuration, duration);
            if (ease > 0 && end - time < ease) weight = Math.Min(weight, (end - time) / ease);
            return (float)weight;
        }

        /// <summary>Time inside the clip for a timeline time.</summary>
        internal double ToLocal(double time) { return time - start; }
    }

    public abstract class TrackAsset : PlayableAsset
    {
        /// <summary>The track's clips in the order they were made (Unity keeps this list internal; a game track reads it).</summary>
        protected List<TimelineClip> m_Clips = new List<TimelineClip>();

        internal readonly List<TrackAsset> m_Children = new List<TrackAsset>();
        internal TrackAsset m_Parent;
        internal TimelineAsset m_Timeline;

        public TimelineClip[] GetClips() { return m_Clips.ToArray(); }

        public IEnumerable<TrackAsset> GetChildTracks() { return m_Children.ToArray(); }

        /// <summary>Unity's default mixer: an empty playable with one input per clip.</summary>
        public virtual Playable CreateTrackMixer(PlayableGraph graph, GameObject go, int inputCount)
        {
            return new Playable(graph.data.NewNode(null, inputCount));
        }

        /// <summary>A track makes no playable of its own; the timeline asks it for its mixer.</summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            return Playable.Null;
        }

        public virtual void GatherProperties(PlayableDirector director, IPropertyCollector driver)
        {
        }

        /// <summary>A clip of the track's first [TrackClipType], placed after the track's last clip.</summary>
        public TimelineClip CreateDefaultClip()
        {
            TrackClipTypeAttribute attribute = null;
            foreach (var found in GetType().GetCustomAttributes<TrackClipTypeAttribute>(true)) { attribute = found; break; }
            if (attribute == null || attribute.inspectedType == null)
                throw new InvalidOperationException("Track " + GetType().Name + " has no [TrackClipType] to make a default clip of.");
            var asset = ScriptableObject.CreateInstance(attribute.inspectedType);
            return AddClip(asset, attribute.inspectedType.Name);
        }

        /// <summary>A clip with a new asset of type T, placed after the track's last clip.</summary>
        public TimelineClip CreateClip<T>() where T : ScriptableObject, IPlayableAsset
        {
            var asset = (T)ScriptableObject.CreateInstance(typeof(T));
            return AddClip(asset, typeof(T).Name);
        }

        TimelineClip AddClip(ScriptableObject asset, string name)
        {
            double start = 0;
            foreach (var existing in m_Clips) start = Math.Max(start, existing.end);
            double length = ((IPlayableAsset)asset).duration;
            var clip = new TimelineClip(this)
            {
                asset = asset,
                displayName = name,
                start = start,
                duration = (length > 0 && !double.IsInfinity(length) && !double.IsNaN(length)) ? length : TimelineClip.DefaultDuration
            };
            m_Clips.Add(clip);
            return clip;
        }

        /// <summary>The end of the track's last clip.</summary>
        internal double ClipsEnd()
        {
            double end = 0;
            foreach (var clip in m_Clips) end = Math.Max(end, clip.end);
            return end;
        }
    }

    /// <summary>A track that only holds other tracks.</summary>
    public class GroupTrack : TrackAsset
    {
    }

    /// <summary>What a playing timeline keeps per output track: the track, its mixer and its clips (mixer input i is clip i).</summary>
    internal sealed class TrackOutput
    {
        public TrackAsset track;
        public PlayableNode mixer;
        public TimelineClip[] clips;
    }

    public class TimelineAsset : PlayableAsset
    {
        readonly List<TrackAsset> m_Tracks = new List<TrackAsset>();

        public IEnumerable<TrackAsset> GetRootTracks() { return m_Tracks.ToArray(); }

        /// <summary>Every track that plays (all but group tracks), depth first.</summary>
        public IEnumerable<TrackAsset> GetOutputTracks()
        {
            var result = new List<TrackAsset>();
            AddOutputs(m_Tracks, result);
            return result;
        }

        static void AddOutputs(List<TrackAsset> tracks, List<TrackAsset> result)
        {
            foreach (var track in tracks)
            {
                if (!(track is GroupTrack)) result.Add(track);
                AddOutputs(track.m_Children, result);
            }
        }

        public T CreateTrack<T>(TrackAsset parent, string trackName) where T : TrackAsset, new()
        {
            var track = (T)ScriptableObject.CreateInstance(typeof(T));
            track.name = string.IsNullOrEmpty(trackName) ? typeof(T).Name : trackName;
            track.m_Timeline = this;
            track.m_Parent = parent;
            if (parent != null) parent.m_Children.Add(track);
            else m_Tracks.Add(track);
            return track;
        }

        /// <summary>The end of the last clip on any track.</summary>
        public override double duration
        {
            get
            {
                double end = 0;
                foreach (var track in GetOutputTracks()) end = Math.Max(end, track.ClipsEnd());
                return end;
            }
        }

        /// <summary>
        /// Builds the timeline's part of the graph: a root playable whose time is the timeline's time, one mixer
        /// per output track (the track's CreateTrackMixer, made before its clips' playables) and each clip's
        /// playable connected to the mixer input of the same index.
        /// </summary>
        public override Playable CreatePlayable(PlayableGraph graph, GameObject owner)
        {
            var data = graph.data;
            var root = data.NewNode(null, 0);
            foreach (var track in GetOutputTracks())
            {
                var clips = track.GetClips();
                Playable mixer = Playable.Null;
                EngineLoop.Guard(() => mixer = track.CreateTrackMixer(graph, owner, clips.Length));
                var mixerNode = mixer.node ?? data.NewNode(null, clips.Length);
                mixerNode.SetInputCount(clips.Length);
                for (int i = 0; i < clips.Length; i++)
                {
                    Playable clipPlayable = Playable.Null;
                    var clipAsset = clips[i].asset as IPlayableAsset;
                    if (clipAsset != null)
                    {
                        EngineLoop.Guard(() => clipPlayable = clipAsset.CreatePlayable(graph, owner));
                    }
                    var clipNode = clipPlayable.node ?? data.NewNode(null, 0);
                    clipNode.active = false;
                    mixerNode.Connect(clipNode, i);
                }
                root.Connect(mixerNode, root.inputs.Count);
                root.weights[root.weights.Count - 1] = 1f;
                data.outputs.Add(new TrackOutput { track = track, mixer = mixerNode, clips = clips });
            }
            return new Playable(root);
        }
    }
}
