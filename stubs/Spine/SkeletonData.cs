// Stand-in for Spine's runtime (spine-csharp, namespace Spine): the setup data of a skeleton
// (SkeletonData, BoneData, SlotData, Skin, Attachment, AnimationStateData), and a small reader of
// the Spine JSON export for names, bones, slots, skins, attachments, animation lengths, attachment
// keys and event keys. Nothing is drawn, so meshes, weights and curves are not read.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace Spine
{
    public class SkeletonData
    {
        internal readonly List<BoneData> bones = new List<BoneData>();
        public List<SlotData> Slots { get; } = new List<SlotData>();
        public List<Skin> Skins { get; } = new List<Skin>();
        public List<Animation> Animations { get; } = new List<Animation>();
        public float Fps { get; internal set; } = 30;

        // Setup-pose bounds as the JSON export stores them.
        internal float x, y, width, height;

        internal Skin DefaultSkin => Skins.FirstOrDefault(s => s.Name == "default");

        public Animation FindAnimation(string animationName)
        {
            if (animationName == null) throw new ArgumentNullException(nameof(animationName));
            return Animations.FirstOrDefault(a => a.Name == animationName);
        }

        internal Skin FindSkin(string skinName) => Skins.FirstOrDefault(s => s.Name == skinName);
        internal SlotData FindSlot(string slotName) => Slots.FirstOrDefault(s => s.Name == slotName);

        internal static SkeletonData ReadJson(string json)
        {
            var root = JObject.Parse(json);
            var data = new SkeletonData();

            if (root["skeleton"] is JObject skel)
            {
                data.Fps = (float?)skel["fps"] ?? 30;
                data.x = (float?)skel["x"] ?? 0;
                data.y = (float?)skel["y"] ?? 0;
                data.width = (float?)skel["width"] ?? 0;
                data.height = (float?)skel["height"] ?? 0;
            }

            if (root["bones"] is JArray bones)
            {
                foreach (JObject b in bones.OfType<JObject>())
                {
                    // A parent name that matches no earlier bone leaves Parent null in this stub,
                    // where Spine's JSON reader throws; a parent listed later in the array is not
                    // found either.
                    string parentName = (string)b["parent"];
                    data.bones.Add(new BoneData
                    {
                        Index = data.bones.Count,
                        Name = (string)b["name"],
                        Parent = parentName == null ? null : data.bones.FirstOrDefault(p => p.Name == parentName),
                        X = (float?)b["x"] ?? 0,
                        Y = (float?)b["y"] ?? 0,
                        Rotation = (float?)b["rotation"] ?? 0,
                        ScaleX = (float?)b["scaleX"] ?? 1,
                        ScaleY = (float?)b["scaleY"] ?? 1,
                    });
                }
            }

            if (root["slots"] is JArray slots)
            {
                foreach (JObject s in slots.OfType<JObject>())
                {
                    // A bone name that matches no bone gives the slot a null bone in this stub,
                    // where Spine's JSON reader throws.
                    string boneName = (string)s["bone"];
                    data.Slots.Add(new SlotData(data.Slots.Count, (string)s["name"],
                        data.bones.FirstOrDefault(b => b.Name == boneName), (string)s["attachment"]));
                }
            }

            // Skins: an array of { name, attachments } (Spine 3.8 and later) or an object of
            // skin name -> attachments (earlier exports).
            if (root["skins"] is JArray skinArray)
            {
                foreach (JObject s in skinArray.OfType<JObject>())
                    data.Skins.Add(ReadSkin(data, (string)s["name"], s["attachments"] as JObject));
            }
            else if (root["skins"] is JObject skinObject)
            {
                foreach (var p in skinObject.Properties())
                    data.Skins.Add(ReadSkin(data, p.Name, p.Value as JObject));
            }

            if (root["animations"] is JObject animations)
            {
                foreach (var p in animations.Properties())
                    data.Animations.Add(ReadAnimation(data, p.Name, p.Value as JObject));
            }

            return data;
        }

        static Skin ReadSkin(SkeletonData data, string name, JObject attachments)
        {
            var skin = new Skin(name);
            if (attachments == null) return skin;
            foreach (var slotProp in attachments.Properties())
            {
                var slot = data.FindSlot(slotProp.Name);
                if (slot == null || !(slotProp.Value is JObject slotAttachments)) continue;
                foreach (var attProp in slotAttachments.Properties())
                {
                    // An attachment may carry its own name beside the key the skin uses.
                    string attachmentName = (attProp.Value as JObject)?["name"]?.ToString() ?? attProp.Name;
                    skin.entries.Add(new Skin.SkinEntry(slot.Index, attProp.Name, new Attachment(attachmentName)));
                }
            }
            return skin;
        }

        static Animation ReadAnimation(SkeletonData data, string name, JObject map)
        {
            // The length is the time of the last key of any timeline.
            float duration = 0;
            if (map != null)
            {
                foreach (var time in map.Descendants().OfType<JProperty>().Where(p => p.Name == "time"))
                {
                    if (time.Value.Type == JTokenType.Float || time.Value.Type == JTokenType.Integer)
                        duration = Math.Max(duration, (float)time.Value);
                }
            }
            var animation = new Animation(name, duration);
            if (map == null) return animation;

            if (map["slots"] is JObject slotTimelines)
            {
                foreach (var slotProp in slotTimelines.Properties())
                {
                    var slot = data.FindSlot(slotProp.Name);
                    if (slot == null || !(slotProp.Value["attachment"] is JArray keys)) continue;
                    foreach (JObject key in keys.OfType<JObject>())
                    {
                        animation.attachmentKeys.Add(new AttachmentKey
                        {
                            SlotIndex = slot.Index,
                            Time = (float?)key["time"] ?? 0,
                            AttachmentName = (string)key["name"],
                        });
                    }
                }
            }

            if (map["events"] is JArray events)
            {
                foreach (JObject key in events.OfType<JObject>())
                {
                    animation.eventKeys.Add(new EventKey
                    {
                        Time = (float?)key["time"] ?? 0,
                        Name = (string)key["name"],
                        Int = (int?)key["int"] ?? 0,
                        Float = (float?)key["float"] ?? 0,
                        String = (string)key["string"],
                    });
                }
            }
            return animation;
        }
    }

    internal class BoneData
    {
        public int Index;
        public string Name;
        public BoneData Parent;
        public float X, Y, Rotation, ScaleX = 1, ScaleY = 1;
    }

    public class SlotData
    {
        public int Index { get; }
        public string Name { get; }
        internal readonly BoneData boneData;
        internal readonly string attachmentName;

        internal SlotData(int index, string name, BoneData boneData, string attachmentName)
        {
            Index = index;
            Name = name;
            this.boneData = boneData;
            this.attachmentName = attachmentName;
        }
    }

    public class Attachment
    {
        public string Name { get; }
        internal Attachment(string name) { Name = name; }
        public override string ToString() => Name;
    }

    public class Skin
    {
        public struct SkinEntry
        {
            internal readonly int slotIndex;
            internal readonly Attachment attachment;
            public string Name { get; }

            internal SkinEntry(int slotIndex, string name, Attachment attachment)
            {
                this.slotIndex = slotIndex;
                Name = name;
                this.attachment = attachment;
            }
        }

        public string Name { get; }
        internal readonly List<SkinEntry> entries = new List<SkinEntry>();

        internal Skin(string name) { Name = name; }

        /// <summary>Adds this skin's entries for the slot to the list (the list is not cleared).</summary>
        public void GetAttachments(int slotIndex, List<SkinEntry> attachments)
        {
            foreach (var e in entries)
                if (e.slotIndex == slotIndex) attachments.Add(e);
        }

        internal Attachment GetAttachment(int slotIndex, string name)
        {
            foreach (var e in entries)
                if (e.slotIndex == slotIndex && e.Name == name) return e.attachment;
            return null;
        }

        public override string ToString() => Name;
    }

    public class AnimationStateData
    {
        public SkeletonData SkeletonData { get; }

        public AnimationStateData(SkeletonData skeletonData)
        {
            SkeletonData = skeletonData ?? throw new ArgumentNullException(nameof(skeletonData));
        }
    }
}
