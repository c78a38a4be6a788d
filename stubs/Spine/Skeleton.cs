// Stand-in for Spine's runtime (spine-csharp, namespace Spine): Skeleton, Bone and Slot, the
// posable instance of a SkeletonData. Keeps bones' local values and slots' attachments; there
// are no world transforms or meshes.
using System;
using System.Collections.Generic;

namespace Spine
{
    public class Skeleton
    {
        internal readonly SkeletonData data;
        internal readonly List<Bone> bones = new List<Bone>();
        internal readonly List<Slot> slots = new List<Slot>();

        public Skin Skin { get; private set; }
        public Bone RootBone => bones.Count == 0 ? null : bones[0];

        public Skeleton(SkeletonData data)
        {
            this.data = data ?? throw new ArgumentNullException(nameof(data));
            foreach (var boneData in data.bones) bones.Add(new Bone(boneData));
            foreach (var slotData in data.Slots) slots.Add(new Slot(slotData));
            SetToSetupPose();
        }

        public void SetToSetupPose()
        {
            foreach (var bone in bones) bone.SetToSetupPose();
            foreach (var slot in slots)
                slot.Attachment = slot.data.attachmentName == null ? null : GetAttachment(slot.data.Index, slot.data.attachmentName);
        }

        /// <summary>Throws ArgumentException for an unknown skin name.</summary>
        public void SetSkin(string skinName)
        {
            var skin = data.FindSkin(skinName);
            if (skin == null) throw new ArgumentException("Skin not found: " + skinName, nameof(skinName));
            var old = Skin;
            Skin = skin;
            foreach (var slot in slots)
            {
                if (old == null)
                {
                    // First skin: slots take their setup attachment from it.
                    string name = slot.data.attachmentName;
                    if (name != null)
                    {
                        var a = skin.GetAttachment(slot.data.Index, name);
                        if (a != null) slot.Attachment = a;
                    }
                }
                else if (slot.Attachment != null)
                {
                    // Swapping skins: an attachment from the old skin is replaced by the one with the
                    // same key in the new skin.
                    foreach (var e in old.entries)
                    {
                        if (e.slotIndex == slot.data.Index && e.attachment == slot.Attachment)
                        {
                            var a = skin.GetAttachment(slot.data.Index, e.Name);
                            if (a != null) slot.Attachment = a;
                            break;
                        }
                    }
                }
            }
        }

        public Slot FindSlot(string slotName)
        {
            if (slotName == null) throw new ArgumentNullException(nameof(slotName));
            foreach (var slot in slots)
                if (slot.data.Name == slotName) return slot;
            return null;
        }

        /// <summary>The attachment from the current skin, else from the default skin.</summary>
        public Attachment GetAttachment(string slotName, string attachmentName)
        {
            var slotData = data.FindSlot(slotName);
            return slotData == null ? null : GetAttachment(slotData.Index, attachmentName);
        }

        internal Attachment GetAttachment(int slotIndex, string attachmentName)
        {
            if (attachmentName == null) throw new ArgumentNullException(nameof(attachmentName));
            var a = Skin?.GetAttachment(slotIndex, attachmentName);
            if (a == null) a = data.DefaultSkin?.GetAttachment(slotIndex, attachmentName);
            return a;
        }

        /// <summary>A null attachment name empties the slot. Throws for an unknown slot or attachment.</summary>
        public void SetAttachment(string slotName, string attachmentName)
        {
            var slot = FindSlot(slotName);
            if (slot == null) throw new Exception("Slot not found: " + slotName);
            if (attachmentName == null)
            {
                slot.Attachment = null;
                return;
            }
            var a = GetAttachment(slot.data.Index, attachmentName);
            if (a == null) throw new Exception("Attachment not found: " + attachmentName + ", for slot: " + slotName);
            slot.Attachment = a;
        }

        /// <summary>The setup-pose bounds stored in the skeleton data; no vertices are computed.</summary>
        public void GetBounds(out float x, out float y, out float width, out float height, ref float[] vertexBuffer)
        {
            x = data.x;
            y = data.y;
            width = data.width;
            height = data.height;
        }
    }

    public class Bone
    {
        internal readonly BoneData data;
        internal float x, y, rotation, scaleY;
        public float ScaleX { get; set; }

        internal Bone(BoneData data)
        {
            this.data = data;
            SetToSetupPose();
        }

        internal void SetToSetupPose()
        {
            x = data.X;
            y = data.Y;
            rotation = data.Rotation;
            ScaleX = data.ScaleX;
            scaleY = data.ScaleY;
        }

        public override string ToString() => data.Name;
    }

    public class Slot
    {
        internal readonly SlotData data;
        public Attachment Attachment { get; internal set; }

        internal Slot(SlotData data) { this.data = data; }

        public override string ToString() => data.Name;
    }
}
