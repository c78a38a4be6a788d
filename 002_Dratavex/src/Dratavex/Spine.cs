/*
 * Extension methods on Spine skeleton assets: counting an animation's frames and deriving a
 * skeleton name from its data asset name.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Dratavex
{
    public static class Spine
    {
        public static int Frames(this SkeletonDataAsset skeletonDataAsset, string animationName)
        {
            var skeletonData = skeletonDataAsset.GetSkeletonData(false);
            var animation = skeletonData.FindAnimation(animationName);
            // A missing animation logs an error and returns 0, the same value as a zero-length
            // animation.
            if (animation == null)
            {
                Debug.LogError(string.Format("Animation {0} not found in {1}", animationName, skeletonDataAsset));
                return 0;
            }

            // Duration times frame rate, rounded to the nearest frame, so 1.5 seconds at 30 fps
            // gives 45.
            return Mathf.RoundToInt(animation.Duration * skeletonData.Fps);
        }

        public static string SkeletonName(this SkeletonAnimation skeletonAnimation)
        {
            // Replace removes every occurrence of the suffix, not only a trailing one.
            return skeletonAnimation.SkeletonDataAsset.name.Replace("_SkeletonData", "");
        }

        public static string SkeletonName(this SkeletonDataAsset skeletonDataAsset)
        {
            return skeletonDataAsset.name.Replace("_SkeletonData", "");
        }
    }
}
