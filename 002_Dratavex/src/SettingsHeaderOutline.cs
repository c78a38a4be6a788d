/*
 * Moves the outline toward a destination over animationTime seconds along an expo-out curve,
 * stepped in FixedUpdate; SetDestinationImmediate snaps there and ends any move.
 */
using UnityEngine;
using static Dratavex.Math;

public class SettingsHeaderOutline : MonoBehaviour {

    [SerializeField]
    private float animationTime = 0.05f;

    private AnimationCurve animationCurve;
    private Vector3 destination;
    private Vector3 moveStartPos;
    private float moveStartTime;

    private bool isAnimating;

    public void SetDestinationImmediate(Vector3 dest) {
        destination = dest;
        transform.position = destination;
        isAnimating = false;
    }

    public void SetDestination(Vector3 dest) {
        destination = dest;
        moveStartTime = Time.time;
        isAnimating = true;

        moveStartPos = transform.position;
    }

    void Start() {
        animationCurve = Dratavex.Math.GetAnimCurveExpoOut();
    }

    void FixedUpdate() {


        if (isAnimating) { 
            // Normalised time: at the default 0.05 s, 0.025 s in evaluates the curve at 0.5;
            // reaching 1 snaps exactly onto destination.
            float elapsedTime = (Time.time - moveStartTime)/animationTime;
            float amt = animationCurve.Evaluate(elapsedTime);

            transform.position = moveStartPos + amt * (destination - moveStartPos);

            if (elapsedTime >= 1) {
                SetDestinationImmediate(destination);
            }
        }
    }
}
