// Stand-in for Spine's runtime (spine-csharp, namespace Spine): AnimationState and TrackEntry.
// Real tracks: each track holds a current entry and a queue; Update advances track times, fires
// event keys, Complete when an animation reaches its length (each loop when looping), starts a
// queued entry when its delay is reached, and End on an entry that is replaced or cleared.
// Animations are not mixed. Apply sets the keyed attachments on a Skeleton.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class AnimationState
    {
        public delegate void TrackEntryDelegate(TrackEntry trackEntry);
        public delegate void TrackEntryEventDelegate(TrackEntry trackEntry, Event e);

        public event TrackEntryDelegate Start, End, Complete;
        public event TrackEntryEventDelegate Event;

        /// <summary>This project's runtime addition: fired when applying changes the head slot's attachment.</summary>
        public event Action OnHeadSlotChange;

        public float TimeScale { get; set; } = 1;

        readonly AnimationStateData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(AnimationStateData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
        }

        public TrackEntry GetCurrent(int trackIndex)
        {
            return trackIndex >= 0 && trackIndex < tracks.Count ? tracks[trackIndex] : null;
        }

        /// <summary>Replaces the track's current entry and drops its queue. Throws ArgumentException for an unknown name.</summary>
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var animation = Find(animationName);
            ExpandTo(trackIndex);
            var current = tracks[trackIndex];
            if (current != null) current.next = null;
            var entry = new TrackEntry(trackIndex, animation, loop);
            SetCurrent(trackIndex, entry);
            return entry;
        }

        /// <summary>
        /// Queues an animation after the track's last entry. A delay of 0 or less starts it when the
        /// entry before completes (its next loop end if looping), moved by the delay; a positive
        /// delay is the time from the start of the entry before.
        /// </summary>
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            var animation = Find(animationName);
            ExpandTo(trackIndex);
            var entry = new TrackEntry(trackIndex, animation, loop);
            var last = tracks[trackIndex];
            if (last == null)
            {
                entry.delay = Math.Max(0, delay);
                SetCurrent(trackIndex, entry);
                return entry;
            }
            while (last.next != null) last = last.next;
            last.next = entry;
            if (delay <= 0)
            {
                float duration = last.AnimationEnd;
                if (duration > 0)
                    delay += last.loop ? duration * (1 + (int)(last.TrackTime / duration)) : Math.Max(duration, last.TrackTime);
                else
                    delay = last.TrackTime;
            }
            entry.delay = delay;
            return entry;
        }

        public void ClearTracks()
        {
            for (int i = 0; i < tracks.Count; i++) ClearTrack(i);
        }

        internal void ClearTrack(int trackIndex)
        {
            var current = GetCurrent(trackIndex);
            if (current == null) return;
            current.next = null;
            tracks[trackIndex] = null;
            End?.Invoke(current);
        }

        /// <summary>Advances every track by delta (scaled by TimeScale and each entry's TimeScale).</summary>
        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
            {
                var current = tracks[i];
                if (current == null) continue;
                float d = delta * current.timeScale;
                if (current.delay > 0)
                {
                    current.delay -= d;
                    if (current.delay > 0) continue;
                    d = -current.delay;
                    current.delay = 0;
                }
                Advance(current, d);

                // Queued entries start once the entry before has played for their delay.
                while (i < tracks.Count && tracks[i] == current && current.next != null && current.TrackTime >= current.next.delay)
                {
                    var next = current.next;
                    float over = current.TrackTime - next.delay;
                    float carried = current.timeScale == 0 ? 0 : over / current.timeScale * next.timeScale;
                    current.next = null;
                    next.delay = 0;
                    SetCurrent(i, next);
                    current = next;
                    if (tracks[i] == current) Advance(current, carried);
                }
            }
        }

        /// <summary>Poses the skeleton: sets the attachments keyed at each track's animation time.</summary>
        public void Apply(Skeleton skeleton)
        {
            var head = skeleton.FindSlot("head") ?? skeleton.FindSlot("Head");
            var headBefore = head?.Attachment;
            for (int i = 0; i < tracks.Count; i++)
            {
                var entry = tracks[i];
                if (entry == null || entry.delay > 0) continue;
                float time = entry.AnimationTime;
                var keyed = new Dictionary<int, AttachmentKey>();
                foreach (var key in entry.Animation.attachmentKeys)
                {
                    bool has = keyed.TryGetValue(key.SlotIndex, out var best);
                    if (key.Time > time)
                    {
                        // Before a slot's first key, the slot shows its setup attachment.
                        if (!has && key.SlotIndex < skeleton.slots.Count)
                            keyed[key.SlotIndex] = new AttachmentKey { SlotIndex = key.SlotIndex, Time = float.NegativeInfinity, AttachmentName = skeleton.slots[key.SlotIndex].data.attachmentName };
                        continue;
                    }
                    if (!has || key.Time >= best.Time) keyed[key.SlotIndex] = key;
                }
                foreach (var pair in keyed)
                {
                    if (pair.Key >= skeleton.slots.Count) continue;
                    string name = pair.Value.AttachmentName;
                    skeleton.slots[pair.Key].Attachment = name == null ? null : skeleton.GetAttachment(pair.Key, name);
                }
            }
            if (head != null && head.Attachment != headBefore) OnHeadSlotChange?.Invoke();
        }

        Animation Find(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            var animation = data.SkeletonData.FindAnimation(animationName);
            if (animation == null) throw new ArgumentException("Animation not found: " + animationName, nameof(animationName));
            return animation;
        }

        void ExpandTo(int trackIndex)
        {
            if (trackIndex < 0) throw new ArgumentOutOfRangeException(nameof(trackIndex));
            while (tracks.Count <= trackIndex) tracks.Add(null);
        }

        void SetCurrent(int trackIndex, TrackEntry entry)
        {
            var old = tracks[trackIndex];
            tracks[trackIndex] = entry;
            if (old != null) End?.Invoke(old);
            Start?.Invoke(entry);
        }

        // Moves the entry's time on, firing the event keys passed and Complete.
        void Advance(TrackEntry entry, float d)
        {
            float last = entry.trackLast;
            entry.TrackTime += d;
            float now = entry.TrackTime;
            entry.trackLast = now;
            float duration = entry.AnimationEnd;
            bool first = last < 0;
            if (first) last = 0;

            foreach (var key in entry.Animation.eventKeys)
            {
                if (!entry.loop || duration <= 0)
                {
                    float to = entry.loop ? now : Math.Min(now, duration);
                    if ((key.Time > last || (first && key.Time >= last)) && key.Time <= to) FireEvent(entry, key);
                }
                else
                {
                    int kFrom = (int)(last / duration), kTo = (int)(now / duration);
                    for (int k = kFrom; k <= kTo && k - kFrom < 1000; k++)
                    {
                        float t = k * duration + key.Time;
                        if ((t > last || (first && t >= last)) && t <= now) FireEvent(entry, key);
                    }
                }
            }

            bool complete;
            if (entry.loop)
                complete = duration <= 0 || (int)(now / duration) > (int)(last / duration);
            else
                complete = now >= duration && (first || last < duration);
            if (complete) Complete?.Invoke(entry);
        }

        void FireEvent(TrackEntry entry, EventKey key)
        {
            Event?.Invoke(entry, new Event(key));
        }
    }

    public class TrackEntry
    {
        public Animation Animation { get; }
        public int TrackIndex { get; }

        /// <summary>Seconds this entry has played (after its delay).</summary>
        public float TrackTime { get; set; }

        /// <summary>Where the animation ends (or loops); the animation's length by default.</summary>
        public float AnimationEnd { get; set; }

        public float AnimationTime
        {
            get
            {
                if (loop) return AnimationEnd <= 0 ? 0 : TrackTime % AnimationEnd;
                return Math.Min(TrackTime, AnimationEnd);
            }
        }

        /// <summary>True once at least one full play (or loop) has been reached.</summary>
        public bool IsComplete => TrackTime >= AnimationEnd;

        internal readonly bool loop;
        internal float delay;
        internal float timeScale = 1;
        internal TrackEntry next;
        internal float trackLast = -1;

        internal TrackEntry(int trackIndex, Animation animation, bool loop)
        {
            TrackIndex = trackIndex;
            Animation = animation;
            this.loop = loop;
            AnimationEnd = animation.Duration;
        }

        public override string ToString() => Animation == null ? "<none>" : Animation.Name;
    }
}
