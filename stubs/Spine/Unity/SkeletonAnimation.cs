// Stand-in for spine-unity's components (namespace Spine.Unity): SkeletonRenderer (builds the
// Skeleton from the data asset; its mesh is a quad over the skeleton's setup bounds),
// SkeletonAnimation (an AnimationState advanced every frame by Time.deltaTime * timeScale and
// applied to the Skeleton), SkeletonAnimationFixedTimestep (the example component, here with this
// project's ForceUpdate: advances its skeleton in fixed steps) and SkeletonRenderSeparator (a marker).
using UnityEngine;

namespace Spine.Unity
{
    [RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
    public class SkeletonRenderer : MonoBehaviour
    {
        public SkeletonDataAsset skeletonDataAsset;
        public string initialSkinName;
        public Skeleton skeleton;

        // Instantiate copies every field of a stand-in, so validity is tied to this instance: a
        // clone is not valid and builds its own skeleton and state on Awake, as in Unity.
        int validFor;
        internal bool valid
        {
            get { return validFor != 0 && validFor == GetInstanceID(); }
            set { validFor = value ? GetInstanceID() : 0; }
        }

        public SkeletonDataAsset SkeletonDataAsset => skeletonDataAsset;

        /// <summary>Initializes on first use; null while the data asset is missing or unreadable.</summary>
        public Skeleton Skeleton
        {
            get
            {
                Initialize(false);
                return skeleton;
            }
        }

        public virtual void Awake()
        {
            Initialize(false);
        }

        /// <summary>Builds the skeleton from the data asset; with overwrite, builds it again even if valid.</summary>
        public virtual void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            valid = false;
            skeleton = null;
            if (skeletonDataAsset == null) return;
            var data = skeletonDataAsset.GetSkeletonData(false);
            if (data == null) return;

            skeleton = new Skeleton(data);
            if (!string.IsNullOrEmpty(initialSkinName) && initialSkinName != "default")
                skeleton.SetSkin(initialSkinName);
            valid = true;

            // Unity keeps the renderer's mesh in the MeshFilter; here it spans the setup bounds.
            var filter = GetComponent<MeshFilter>();
            if (filter == null) return;
            float[] unused = null;
            skeleton.GetBounds(out float x, out float y, out float w, out float h, ref unused);
            var mesh = new Mesh();
            mesh.vertices = new[] { new Vector3(x, y, 0), new Vector3(x + w, y, 0), new Vector3(x, y + h, 0), new Vector3(x + w, y + h, 0) };
            filter.sharedMesh = mesh;
        }

        /// <summary>Where Unity rebuilds the mesh; nothing is drawn here.</summary>
        public virtual void LateUpdate() { }
    }

    public class SkeletonAnimation : SkeletonRenderer
    {
        public Spine.AnimationState state;
        public bool loop;
        public float timeScale = 1;

        [SerializeField] string _animationName;

        /// <summary>Initializes on first use; null while the skeleton is not valid.</summary>
        public Spine.AnimationState AnimationState
        {
            get
            {
                Initialize(false);
                return state;
            }
        }

        /// <summary>
        /// Track 0's animation. Setting plays it on track 0 with the loop flag (unless it already
        /// plays with the same flag); null or empty clears track 0. Before the skeleton is valid
        /// the name is kept for Initialize.
        /// </summary>
        public string AnimationName
        {
            get
            {
                if (!valid) return _animationName;
                return state?.GetCurrent(0)?.Animation?.Name;
            }
            set
            {
                Initialize(false);
                _animationName = value;
                if (!valid) return;
                var current = state.GetCurrent(0);
                if (string.IsNullOrEmpty(value))
                {
                    state.ClearTrack(0);
                    return;
                }
                if (current != null && current.Animation.Name == value && current.loop == loop) return;
                state.SetAnimation(0, value, loop);
            }
        }

        public override void Initialize(bool overwrite)
        {
            if (valid && !overwrite) return;
            base.Initialize(overwrite);
            state = null;
            if (!valid) return;
            state = new Spine.AnimationState(skeletonDataAsset.GetAnimationStateData());
            if (!string.IsNullOrEmpty(_animationName) && skeletonDataAsset.skeletonData.FindAnimation(_animationName) != null)
            {
                state.SetAnimation(0, _animationName, loop);
                state.Apply(skeleton);
            }
        }

        void Update()
        {
            // A data asset assigned after Awake (objects built in code) is picked up here.
            if (!valid && skeletonDataAsset != null && (skeletonDataAsset.skeletonData != null || skeletonDataAsset.skeletonJSON != null))
                Initialize(false);
            UpdateState(Time.deltaTime);
        }

        // Also driven by SkeletonAnimationFixedTimestep, in fixed steps.
        internal void UpdateState(float deltaTime)
        {
            if (!valid || state == null) return;
            state.Update(deltaTime * timeScale);
            state.Apply(skeleton);
        }
    }

    public class SkeletonAnimationFixedTimestep : MonoBehaviour
    {
        /// <summary>Seconds per step: 1/30 gives 30 steps a second.</summary>
        public float frameDeltaTime = 1f / 15f;

        float accumulated;

        SkeletonAnimation Target => GetComponent<SkeletonAnimation>();

        void Update()
        {
            var target = Target;
            if (target == null || frameDeltaTime <= 0) return;
            accumulated += Time.deltaTime;
            while (accumulated >= frameDeltaTime)
            {
                accumulated -= frameDeltaTime;
                target.UpdateState(frameDeltaTime);
            }
        }

        /// <summary>This project's addition: applies the current animation state to the skeleton now, without moving time.</summary>
        public void ForceUpdate()
        {
            var target = Target;
            if (target == null) return;
            target.Initialize(false);
            target.UpdateState(0);
            target.LateUpdate();
        }
    }

    public class SkeletonRenderSeparator : MonoBehaviour { }
}
