/*
 * Gives an outline shader the on-screen scale of a Spine character. Each frame it divides the
 * skeleton root bone's x scale, times the object's world x scale, by the orthographic size of the
 * camera that renders the character. currentScale and the two tuning values are marked as shader
 * properties.
 */
using UnityEngine;
using Spine;
using Spine.Unity;

[ExecuteInEditMode]
public class SpineCharacterOutlines : AutoMPB
{
    [HideInInspector, ShaderProperty] public float currentScale = 1;

    [ShaderProperty, Range(0, 4)] public float outlineThickness = 0;
    [ShaderProperty, Range(-1, 5)] public float aaOffset = 0;
    
    Camera myCam;
    Bone myRootBone;

    void Start()
    {
        SetupReferences();
    }

    void SetupReferences()
    {
        // AutoLoad camera
        if(this.transform.parent.parent.name == "LL characters group")
            myCam = this.transform.parent.parent.parent.Find("LL characters camera").GetComponent<Camera>();
        else
        {
            var overworldCharacter = GetComponentInParent<View>();
            myCam = overworldCharacter.transform.GetComponentInChildren<Camera>();
        }

        // autoload skeleton
        var mySpine = GetComponent<SkeletonAnimation>();
        if (!mySpine)
            return;
        var mySkeleton = mySpine.skeleton;
        // If the skeleton is not built yet at Start, the root bone stays null and Update does
        // nothing.
        if (mySkeleton == null)
            return;
        myRootBone = mySkeleton.RootBone;
    }

    private void Update()
    {
        if (myCam != null && myRootBone != null)
        {
            if (!myCam.enabled)
                return;

            // For example, a root scale of −1, a lossy scale of 2 and a size of 5 give 0.4; Abs
            // keeps mirrored characters positive.
            currentScale = Mathf.Abs(myRootBone.ScaleX * this.transform.lossyScale.x / myCam.orthographicSize);
        }
    }
}
