/*
 * Moves an eight-dot ring cursor from the UI axes and draws it toward hit zones. Update reads
 * input and picks the zone under the cursor. FixedUpdate moves the pixel-space position, pulls it
 * toward that zone and clamps it inside the scene limits. It then eases each dot toward its slot
 * on a ring that rotates with game time. Positions are kept in pixels and scaled by 0.01 for local
 * transforms, and dots and shadows need at least eight entries.
 */
using System;
using UnityEngine;
using Dratavex;

public class SpinnyCursor : MonoBehaviour
{
    private const string inputXString = "UIHorizontal";
    private const string inputYString = "UIVertical";

    public float cursorMargin = 30f;

    public Vector2 position = Vector2.zero;

    public Transform[] dots;

    public Transform[] shadows;

    public float sceneLimitL = -9999f;

    public float sceneLimitR = 9999f;

    public float sceneLimitD = -9999f;

    public float sceneLimitU = 9999f;

    public float cursorRestStrength = 0.03f;

    public float cursorMovingStrength = 5E-3f;

    private const int numDots = 8;

    private const float cursorRad = 70f;

    public const float unitsToPixels = 0.01f;

    private const float cursorSpeed = 20f;

    private const float lerpNear = 0.5f;

    private const float lerpFar = 0.1f;

    private CursorHitzone[] hitZones;

    public CursorHitzone CurrentHitZone;

    private Vector2 inputVector;

    private void OnEnable()
    {
        for (int i = 0; i < numDots; i++)
        {
            dots[i].localPosition = shadows[i].localPosition = position * unitsToPixels;
        }
    }

    public void AssignHitZones(CursorHitzone[] possibleHitZones)
    {
        hitZones = possibleHitZones;
    }

    private void FixedUpdate()
    {
        float inputAngle = Mathf.Atan2(inputVector.y, inputVector.x);
        float magnitude = inputVector.magnitude;
        position += inputVector * cursorSpeed;
        if (CurrentHitZone != null)
        {
            // The pull is weaker while input is held: 0.005 per step, against 0.03 at rest.
            float t = inputVector.magnitude > 0f ? cursorMovingStrength : cursorRestStrength;
            Vector2 target = CurrentHitZone.transform.localPosition / unitsToPixels;
            position = Vector2.Lerp(position, target, t);
        }
        // Keeps the ring's radius plus margin inside the limits: with the default limits, x stays
        // within -9899 to 9899.
        position.x = Mathf.Clamp(position.x, sceneLimitL + cursorRad + cursorMargin, sceneLimitR - cursorRad - cursorMargin);
        position.y = Mathf.Clamp(position.y, sceneLimitD + cursorRad + cursorMargin, sceneLimitU - cursorRad - cursorMargin);
        float ringRotation = -GameTime.time;
        for (int i = 0; i < numDots; i++)
        {
            float dotAngle = ringRotation + (float)i / numDots * Mathf.PI * 2f;
            Vector3 dotTarget = new Vector3(position.x + Mathf.Cos(dotAngle) * cursorRad, position.y + Mathf.Sin(dotAngle) * cursorRad, 0f) * unitsToPixels;
            Transform dot = dots[i];
            Transform shadow = shadows[i];
            // The gap is 0 for a dot facing the input direction and 1 for the opposite dot. Scaled
            // by stick magnitude, it sets the ease rate between 0.1 and 0.5, so with no input
            // every dot eases at 0.1.
            float angleGapFrac = Mathf.Abs(Dratavex.Math.RadianGap(inputAngle, dotAngle) / Mathf.PI);
            float facingWeight = Dratavex.Math.curve(1f - angleGapFrac, 1.75f, false) * magnitude;
            float lerpRate = Mathf.Lerp(lerpFar, lerpNear, facingWeight);
            dot.localPosition = Vector3.Lerp(dot.localPosition, dotTarget, lerpRate);
            shadow.localPosition = dot.localPosition;
        }
    }

    public void Update()
    {
        inputVector = new Vector2(Scr_InputMaster.Instance.Player.GetAxis(inputXString), Scr_InputMaster.Instance.Player.GetAxis(inputYString));
        if (hitZones != null && hitZones.Length != 0)
        {
            Vector2 cursorUnits = position * unitsToPixels;
            // Reset every frame, so leaving all zones removes the pull; an empty or null zone list
            // leaves it as last set.
            CurrentHitZone = null;
            foreach (CursorHitzone cursorHitzone in hitZones)
            {
                // Edges count as inside, and when zones overlap the last match in the array wins.
                if (cursorHitzone.enabled && Mathf.Abs(cursorUnits.x - cursorHitzone.transform.localPosition.x) <= cursorHitzone.transform.localScale.x / 2f && (!(Mathf.Abs(cursorUnits.y - cursorHitzone.transform.localPosition.y) > cursorHitzone.transform.localScale.y / 2f)))
                {
                    CurrentHitZone = cursorHitzone;
                }
            }
        }
    }
}
