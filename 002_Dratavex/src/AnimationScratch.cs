/*
 * Logs each assigned Spine skeleton data asset's skeleton data and frame rate, and each
 * animation's name, duration and frame count.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

public class AnimationScratch : MonoBehaviour
{
    public SkeletonDataAsset[] SkeletonDataAssets;

    public void Dump ()
    {
        foreach (SkeletonDataAsset da in SkeletonDataAssets)
        {
            Debug.Log("Skeleton: " + da);

            SkeletonData sd = da.GetSkeletonData(false);

            Debug.Log("SkeletonData: " + sd);

            Debug.Log("FPS: " + sd.Fps);

            foreach (Spine.Animation anim in sd.Animations)
            {
                // Frame count is duration times the skeleton's FPS, rounded, so 1.5 seconds at 30
                // FPS gives 45.
                int frames = Mathf.RoundToInt(anim.Duration * sd.Fps);
                Debug.Log("Frames: " + frames);
                Debug.Log("Animation: " + anim.Name);
                Debug.Log("Duration: " + anim.Duration);
            }
        }
    }
}
