using System;
using UnityEngine;
using Dratavex;

/// <summary>
/// Ring of eight dots orbiting the cursor point that lag behind movement and drift toward a
/// hotspot.
/// </summary>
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
        for (int i = 0; i < 8; i++)
        {
            // Dot array sizes must be at least 8; positions are in pixels, times 0.01 for units.
            dots[i].localPosition = shadows[i].localPosition = position * 0.01f;
        }
    }

    public void AssignHitZones(CursorHitzone[] possibleHitZones)
    {
        hitZones = possibleHitZones;
    }

    private void FixedUpdate()
    {
        float num = Mathf.Atan2(inputVector.y, inputVector.x);
        float magnitude = inputVector.magnitude;
        // Moves 20 pixels per fixed step at full stick deflection.
        position += inputVector * 20f;
        if (CurrentHitZone != null)
        {
            // Snapping is weaker while input is held, so the player can still leave the hotspot.
            float t = inputVector.magnitude > 0f ? cursorMovingStrength : cursorRestStrength;
            // Hotspot position converted from units back to pixels.
            Vector2 target = CurrentHitZone.transform.localPosition / 0.01f;
            position = Vector2.Lerp(position, target, t);
        }
        // Keeps the whole ring, radius 70 plus margin, inside the scene limits.
        position.x = Mathf.Clamp(position.x, sceneLimitL + 70f + cursorMargin, sceneLimitR - 70f - cursorMargin);
        position.y = Mathf.Clamp(position.y, sceneLimitD + 70f + cursorMargin, sceneLimitU - 70f - cursorMargin);
        float num2 = -GameTime.time;
        for (int i = 0; i < 8; i++)
        {
            // Dots are spaced 45° apart and rotate clockwise with time.
            float num3 = num2 + (float)i / 8f * 3.1415927f * 2f;
            Vector3 vector = new Vector3(position.x + Mathf.Cos(num3) * 70f, position.y + Mathf.Sin(num3) * 70f, 0f) * 0.01f;
            Transform transform = dots[i];
            Transform transform2 = shadows[i];
            // Dots facing the input direction get a lerp rate near 0.5 and trail less; opposite
            // dots use 0.1 and lag behind.
            float num4 = Mathf.Abs(Dratavex.Math.RadianGap(num, num3) / 3.1415927f);
            float from = Dratavex.Math.curve(1f - num4, 1.75f, false) * magnitude;
            float t2 = Mathf.Lerp(0.1f, 0.5f, from);
            transform.localPosition = Vector3.Lerp(transform.localPosition, vector, t2);
            transform2.localPosition = transform.localPosition;
        }
    }

    public void Update()
    {
        inputVector = new Vector2(Scr_InputMaster.Instance.Player.GetAxis("UIHorizontal"), Scr_InputMaster.Instance.Player.GetAxis("UIVertical"));
        if (hitZones != null && hitZones.Length != 0)
        {
            Vector2 vector = position * 0.01f;
            CurrentHitZone = null;
            CursorHitzone[] array = hitZones;
            foreach (CursorHitzone cursorHitzone in array)
            {
                // Later zones in the array win when several overlap the cursor.
                if (cursorHitzone.enabled && Mathf.Abs(vector.x - cursorHitzone.transform.localPosition.x) <= cursorHitzone.transform.localScale.x / 2f && (!(Mathf.Abs(vector.y - cursorHitzone.transform.localPosition.y) > cursorHitzone.transform.localScale.y / 2f)))
                {
                    CurrentHitZone = cursorHitzone;
                }
            }
        }
    }
}
