/*
 * Turns stick input into a selected track index. Update reads the raw axes and then picks a
 * choice, while FixedUpdate eases a smoothed vector toward the raw one. Angle and distance come
 * from that smoothed vector, so the selection lags the stick slightly. SelectedIndex is -1
 * whenever no target angle is close enough or the stick is not pushed far enough.
 */
using UnityEngine;
using Rewired;

public class BeatCatcherInput : MonoBehaviour {
    [field: SerializeField]
    public int SelectedIndex { get; private set; } = -1;

    private Player player;
    private Vector2 choiceMovement;
    private Vector2 rawChoiceMovement;
    public Vector2 cameraChoiceMovement;
    private float choiceAngle;

    private float choiceDist;
    private const float lerpDrag = 0.15f;
    public bool acceptingInput = true;
    public Scr_Wheel wheel;
    /// <summary>
    /// Angles in radians for indices 0, 1 and 2, matching the track indices that BeatCatcher
    /// compares SelectedIndex against.
    /// </summary>
    public float[] TargetAngles = { Mathf.PI, Mathf.PI / 2, 0f };

    // Use this for initialization
    void Start () {
        player = ReInput.players.GetPlayer(0);
        wheel.Arrive();
    }

    private void Update() {
        GetInput();
        ProcessInput();
    }

    private void FixedUpdate() {
        // When input is not accepted, the smoothed vector decays toward zero, which drops
        // choiceDist below the sensitivity and deselects.
        Vector2 target = acceptingInput ? rawChoiceMovement : Vector2.zero;

        // Moves 15% of the remaining gap per fixed step: going from 0 toward 1 it reads 0.15, then
        // 0.2775.
        choiceMovement.x += (target.x - choiceMovement.x) * lerpDrag;
        choiceMovement.y += (target.y - choiceMovement.y) * lerpDrag;
    }

    /// <summary>
    /// Gathers input values that plausibly point to a choice.  Does NOT assume a particular choice is taking place, but gathers relevant information.
    /// </summary>
    public void GetInput()
    {
        if (player == null) {
            player = ReInput.players.GetPlayer(0);
        }
        rawChoiceMovement.x = player.GetAxis("UIHorizontal");
        rawChoiceMovement.y = player.GetAxis("UIVertical");

        choiceAngle = Mathf.Atan2(choiceMovement.y, choiceMovement.x);

        choiceDist = Mathf.Sqrt(choiceMovement.x * choiceMovement.x + choiceMovement.y * choiceMovement.y);
        // Clamped so the wheel never gets a distance above 1.
        choiceDist = Mathf.Min(1.0f, choiceDist);
    }

    public void ProcessInput()
    {
        int index = -1;
        float min = 99999.9f;
        float center = Mathf.Floor(TargetAngles.Length / 2f);
        center = Mathf.Max(0, center - 1);
        for (int i = 0; i < TargetAngles.Length; i++) {
            float sin = Mathf.Abs(Dratavex.Math.RadianGap(TargetAngles[i], choiceAngle));
            // A target wins only if the stick is past AnalogSensitivity, the gap from RadianGap is
            // within OptionSelectAngleRange, and the gap is smaller than any earlier winner's; the
            // defaults are 0.2 and 1 radian.
            if (choiceDist >= BeatCatcherTweaks.AnalogSensitivity && sin < BeatCatcherTweaks.OptionSelectAngleRange && sin < min) {
                index = i;
                min = sin;
            }
        }

        SelectedIndex = index;

        wheel.joystickAng = choiceAngle;
        wheel.joystickDist = choiceDist;
    }

}
