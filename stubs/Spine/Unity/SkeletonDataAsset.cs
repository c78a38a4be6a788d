// Stand-in for spine-unity's SkeletonDataAsset and AtlasAssetBase (namespace Spine.Unity): the
// asset that holds a skeleton's JSON export and hands out its SkeletonData, read on first use.
// A test may instead assign skeletonData directly. Atlases only keep state (nothing is drawn).
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Spine.Unity
{
    public class SkeletonDataAsset : ScriptableObject
    {
        public AtlasAssetBase[] atlasAssets = new AtlasAssetBase[0];
        public TextAsset skeletonJSON;

        /// <summary>The data read from skeletonJSON, or set by a test.</summary>
        public SkeletonData skeletonData;

        AnimationStateData stateData;

        public bool IsLoaded => skeletonData != null;

        /// <summary>Drops the data read from skeletonJSON so it is read again (data set by hand, with no JSON, is kept).</summary>
        public void Clear()
        {
            if (skeletonJSON != null) skeletonData = null;
            stateData = null;
        }

        /// <summary>Null, with an error unless quiet, when there is no JSON or it cannot be read.</summary>
        public SkeletonData GetSkeletonData(bool quiet)
        {
            if (skeletonData != null) return skeletonData;
            if (skeletonJSON == null)
            {
                if (!quiet) Debug.LogError("Skeleton JSON file not set for SkeletonData asset: " + name);
                return null;
            }
            try
            {
                skeletonData = SkeletonData.ReadJson(skeletonJSON.text);
            }
            catch (System.Exception e)
            {
                if (!quiet) Debug.LogError("Error reading skeleton JSON file for SkeletonData asset: " + name + "\n" + e.Message);
                return null;
            }
            return skeletonData;
        }

        public AnimationStateData GetAnimationStateData()
        {
            var data = GetSkeletonData(false);
            if (data == null) return null;
            if (stateData == null || stateData.SkeletonData != data) stateData = new AnimationStateData(data);
            return stateData;
        }

        /// <summary>This project's runtime addition: starts reading the data ahead of use. Reading is immediate here.</summary>
        public void ReadSkeletonDataAsync()
        {
            GetSkeletonData(true);
        }

        public bool IsAsyncLoadJobDone() => true;

        public void CleanupAsyncJob() { }

        /// <summary>This project's runtime addition: the animations whose names match.</summary>
        public IEnumerable<Spine.Animation> FindAnimationsMatchingRegex(Regex regex)
        {
            var data = GetSkeletonData(false);
            if (data == null) return Enumerable.Empty<Spine.Animation>();
            return data.Animations.Where(a => regex.IsMatch(a.Name)).ToList();
        }
    }

    public class AtlasAssetBase : ScriptableObject
    {
        public virtual void Clear() { }
    }
}
