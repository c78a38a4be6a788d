/*
 * Drives the CKnot camera from clip data. Each clip names a side and a zoom level, which are
 * turned into a size fraction and a position and handed to CKnotCharacterManager's camera tween.
 * In play mode a tween starts only when a different clip becomes active, and snaps instantly when
 * the CKnot view has changed. Outside play mode every call snaps, using center and wide when no
 * clip is active.
 */
using UnityEngine;
using UnityEngine.Playables;

public class CKnotCameraMixerBehaviour : ClipAwareMixerBehaviourLerper<CKnotCameraBehaviour>
{
    public enum CKnotCameraSide : int
    {
        Left,
        Center,
        Right
    }

    public enum CKnotCameraZoomLevel : int
    {
        Wide,
        Mid,
        Close
    }

    /// <summary>
    /// These fields remember the last applied clip and view, so the active clip is not re-tweened
    /// on every frame.
    /// </summary>
    private CKnotCameraBehaviour lastCameraClip = null;
    private View lastCKnotView = null;

    protected override bool shouldRoundTime()
    {
        return false;
    }

    public override void LerpClip(CKnotCameraBehaviour insideBehaviour, float frac, object playerData)
    {
        if (Application.isPlaying)
        {
            if (insideBehaviour == null)
            {
                return;
            }

            if (frac > 0f && insideBehaviour != lastCameraClip)
            {
                View cameraView = null;
                // If several active renderers have an isCKnot view, the last one found is used.
                // With none, no tween starts and lastCameraClip is unchanged, so the same clip
                // tries again next frame.
                foreach (LayerEffectRenderer le in LayerEffectRenderer.activeLayerEffectRenderers)
                {
                    if (le.camView.isCKnot)
                    {
                        cameraView = le.camView;
                    }
                }
                if (cameraView == null)
                {
                    return;
                }
                // The tween is instant whenever the CKnot view differs from the last one,
                // including the first time, when lastCKnotView is null.
                bool instant = (cameraView != lastCKnotView) ? true : false;

                StartCameraTweenWithProps(insideBehaviour.cameraSide, insideBehaviour.cameraZoomLevel, instant);

                lastCKnotView = cameraView;
                lastCameraClip = insideBehaviour;
            }
        }
        else
        {
            CKnotCameraSide side;
            CKnotCameraZoomLevel level;
            if (insideBehaviour == null)
            {
                side = CKnotCameraSide.Center;
                level = CKnotCameraZoomLevel.Wide;
            }
            else
            {
                side = insideBehaviour.cameraSide;
                level = insideBehaviour.cameraZoomLevel;
            }

            bool instant = true;

            StartCameraTweenWithProps(side, level, instant);
        }
    }

    private static void StartCameraTweenWithProps(CKnotCameraSide cameraSide, CKnotCameraZoomLevel cameraZoomLevel, bool instant)
    {
        // Z is fixed at -300. Size, X and Y all derive from the zoom level, and X also from the
        // side.
        CKnotCharacterManager.Instance.NewCameraTweenTo(GetCameraSizeFrac(cameraZoomLevel), new Vector3(GetCameraX(cameraSide, cameraZoomLevel), GetCameraY(cameraZoomLevel), -300), instant);
    }

    private static float GetCameraX(CKnotCameraSide cameraSide, CKnotCameraZoomLevel cameraZoomLevel)
    {
        float frac = GetCameraSizeFrac(cameraZoomLevel);
        // For size fraction f, the side offset is (1920 - 3840*f/2) * 30/108. Wide (f=1) gives 0,
        // so Wide never shifts sideways. Mid (f=0.8125) gives 100, and Close (f=0.625) gives 200.
        float max = ((1920) - (3840 * frac / 2)) * (1f / 108) * 30;
        float offsetFrac = 0;
        switch (cameraSide)
        {
            case CKnotCameraSide.Left:
                offsetFrac = -1;
                break;
            case CKnotCameraSide.Center:
                offsetFrac = 0;
                break;
            case CKnotCameraSide.Right:
                offsetFrac = 1;
                break;
        }

        // Left negates the offset and Center zeroes it. For example, Left at Close gives X = -200.
        max *= offsetFrac;

        return max;
    }

    private static float GetCameraY(CKnotCameraZoomLevel cameraZoomLevel)
    {
        int level = 0;
        switch (cameraZoomLevel)
        {
            case CKnotCameraZoomLevel.Wide:
                level = 0;
                break;
            case CKnotCameraZoomLevel.Mid:
                level = 1;
                break;
            case CKnotCameraZoomLevel.Close:
                level = 2;
                break;
        }

        // Wide, Mid and Close give Y = 0, 50 and 100.
        return level * 50;
    }

    private static float GetCameraSizeFrac(CKnotCameraZoomLevel cameraZoomLevel)
    {
        int level = 0;
        switch (cameraZoomLevel)
        {
            case CKnotCameraZoomLevel.Wide:
                level = 5;
                break;
            case CKnotCameraZoomLevel.Mid:
                level = 4;
                break;
            case CKnotCameraZoomLevel.Close:
                level = 3;
                break;
        }

        // Levels 5, 4 and 3 give ((level-1)*720 + 960)/3840, that is 1.0 for Wide, 0.8125 for Mid
        // and 0.625 for Close.
        return ((level - 1) * 720 + (1080 - 120)) / 3840f;
    }
}
