// Stand-in for Spine's runtime (spine-csharp, namespace Spine): Animation, its keyed attachment
// changes and events, and the Event fired when an event key is passed.
using System.Collections.Generic;

namespace Spine
{
    public class Animation
    {
        public string Name { get; }
        public float Duration { get; internal set; }

        // Attachment keys per slot, and event keys, read from the skeleton JSON.
        internal readonly List<AttachmentKey> attachmentKeys = new List<AttachmentKey>();
        internal readonly List<EventKey> eventKeys = new List<EventKey>();

        /// <summary>Stand-in only: an animation with a name and a length, for tests.</summary>
        public Animation(string name, float duration)
        {
            Name = name;
            Duration = duration;
        }

        public override string ToString() => Name;
    }

    internal struct AttachmentKey
    {
        public int SlotIndex;
        public float Time;
        public string AttachmentName;
    }

    internal struct EventKey
    {
        public float Time;
        public string Name;
        public int Int;
        public float Float;
        public string String;
    }

    /// <summary>An event key passed while an animation played.</summary>
    public class Event
    {
        internal readonly string name;
        internal readonly float time;
        internal readonly int intValue;
        internal readonly float floatValue;
        internal readonly string stringValue;

        internal Event(EventKey key)
        {
            name = key.Name;
            time = key.Time;
            intValue = key.Int;
            floatValue = key.Float;
            stringValue = key.String;
        }

        public override string ToString() => name;
    }
}
