using UnityEngine;
using UnityEngine.Serialization;


/// <summary>
/// Camera that follows the cursor with a dead zone, or glides to a set target, within the scene
/// limits.
/// </summary>
public class CursorPanningCamera : MonoBehaviour
{
    // serialized
    [Header("Settings")]
    [SerializeField]
    private float scrollDeadZoneFracX = 0.5f;

    [SerializeField]
    private float scrollDeadZoneFracY = 0.5f;

    [SerializeField]
    private float camX;

    [SerializeField]
    private float camY;

    [SerializeField]
    private float sceneLimitL = -9999f;

    [SerializeField]
    private float sceneLimitR = 9999f;

    [SerializeField]
    private float sceneLimitD = -9999f;

    [SerializeField]
    private float sceneLimitU = 9999f;

    [Header("References")]
    [SerializeField]
    private SpinnyCursor cursor;

    [SerializeField]
    private Scr_MinigameControl minigameControl;

    // hard code a few numbers to avoid having to edit the prefab if we ever decide to change things
    // this is a UI width scale factor, not responsible for rendered scale
    private const float screenToSceneScale = 0.3f;

    // deal with the scene edges. eg cursor limits are (-10,0) but the camera is at 0, 0. we need to lerp the camera
    // up to 7.2 units above the limit or it won't reach the edge of the scene.
    private const float marginCompensateFrac = 7.2f;

    // fixed lerp factor applied every physics step
    private const float camLerp = 3f / 100f;

    // cached transform from unity
    private Transform camTrans;

    // scrolling to a target
    private bool hasTargetPosition = false;
    private Vector2 targetPosition;

    private void Awake()
    {
        // cache comps
        camTrans = transform;

        // set camera limits
        cursor.sceneLimitL = sceneLimitL;
        // The cursor gets the same limits, so it cannot move past where the camera can follow.
        cursor.sceneLimitR = sceneLimitR;
        cursor.sceneLimitD = sceneLimitD;
        cursor.sceneLimitU = sceneLimitU;
    }

    public void MoveToTargetPosition(Vector2 position)
    {
        hasTargetPosition = true;
        // Clamped as DoStuff clamps the camera, so the target can always be reached.
        targetPosition = new Vector2(ClampToEdges(position.x, 3840, sceneLimitL, sceneLimitR),
            ClampToEdges(position.y, 2160, sceneLimitD, sceneLimitU));
    }

    private void FixedUpdate()
    {
        // No movement until the minigame finishes loading.
        if (!minigameControl.LoadFinished)
        {
            return;
        }

        if (hasTargetPosition)
        {
            // Within 0.1 the camera snaps to the target and goes back to following the cursor.
            if (Vector2.Distance(new Vector2(camX, camY), targetPosition) < .1f)
            {
                hasTargetPosition = false;
                camX = targetPosition.x;
                camY = targetPosition.y;
            }
            else
            {
                // A dead zone of 0 means the camera always moves toward the target.
                DoStuff(targetPosition.x, ref this.camX, 3840, 0, sceneLimitL, sceneLimitR);
                DoStuff(targetPosition.y, ref this.camY, 2160, 0, sceneLimitD, sceneLimitU);
            }
            
        }
        else
        {
            DoStuff(cursor.position.x, ref this.camX, 3840, scrollDeadZoneFracX, sceneLimitL, sceneLimitR);
            DoStuff(cursor.position.y, ref this.camY, 2160, scrollDeadZoneFracY, sceneLimitD, sceneLimitU);
        }

        // Cam values are in screen units; at scale 0.3, camX 1000 gives a local x of 300.
        camTrans.localPosition = new Vector3(camX * screenToSceneScale, camY * screenToSceneScale, -300);
    }

    internal static void DoStuff(float cursorPos, ref float camPos, float screenSize,
        float scrollDeadZoneFrac, float edgeLo, float edgeHi)
    {
        // double dead zone
        float dirFromCam = cursorPos - camPos;
        // The dead zone is half the screen times the fraction; for 3840 at 0.5 that is 960, so the
        // cursor can sit 960 from the camera before it moves.
        float dirFromCamUncapped =
            Mathf.Abs(dirFromCam) - screenSize * .5f * scrollDeadZoneFrac;
        dirFromCamUncapped = Mathf.Max(0, dirFromCamUncapped);
        // reapply factor
        dirFromCamUncapped *= Mathf.Sign(dirFromCam);
        float ideal = camPos + dirFromCamUncapped;

        // clamp to edges (making sure they don't invert at least)
        ideal = ClampToEdges(ideal, screenSize, edgeLo, edgeHi);

        // Moves 3% of the way per physics step, so the motion eases out.
        camPos = Mathf.Lerp(camPos, ideal, camLerp);
    }

    static float ClampToEdges(float pos, float screenSize, float edgeLo, float edgeHi)
    {
        return Mathf.Clamp(pos,
            edgeLo + screenSize / screenToSceneScale / marginCompensateFrac,
            edgeHi - screenSize / screenToSceneScale / marginCompensateFrac);
    }
}
