using UnityEngine;

/// <summary>
/// During each time range after Run, sets the target to activate and sets it the other way outside
/// the ranges, then disables itself after the last start time.
/// </summary>
public class TimedSetActive : MonoBehaviour
{
	// set me active for a certain period of time
	public GameObject target;

    [Header("Start/end pairs relative to when Run() was called")]
    public Vector2[] timeRanges;

    [Header("Activate or de-activate the target during the ranges.")]
    public bool activate = false;

    [Header("If disabled, another script must call this component's Run() method")]
    public bool runAutomatically = false;

	private float startTime = -1f;

    private void OnValidate() {
        if (target == gameObject) {
            Debug.LogWarning("An object cannot deactivate itself because then its Update() wouldn't run.");
            target = null;
        }
    }

    void Start(){
		if (this.runAutomatically) {
			this.Run ();
		}
	}

    void Update()
    {
        bool inRangeAct = false;
        bool allDone = false;
        float maxSeen = float.NegativeInfinity;

        // startTime stays negative until Run is called, and GameTime is assumed to be
        // non-negative.
        if(this.startTime >= 0f && target != null)
        {
            float time = GameTime.time - this.startTime;
			
			// are we in any of the time ranges where we want to be active?
            for (int i = 0; i < timeRanges.Length; ++i) {
                // A range whose end is not after its start disables the component.
                if (timeRanges[i].y <= timeRanges[i].x) {
                    Debug.LogError(string.Format("[<color=#F0CAFC>Timed Set Active</color>] Invalid time range {0} - {1} for {2}.", timeRanges[i].x, timeRanges[i].y, gameObject.name));
                    this.enabled = false;
                    return;
                }

                // update our max tracker
                maxSeen = Mathf.Max(maxSeen, timeRanges[i].x);

                // are we inside of the boundaries?
                if (time >= timeRanges[i].x && time <= timeRanges[i].y) {
                    inRangeAct = true;
                    break;
                } else if(i == timeRanges.Length - 1) {
                    // Check if we are after the last time range
                    if (time > maxSeen) {
                        allDone = true;
                    }
                }
            }
        }

        // active or inactive?
		if (inRangeAct) {
            if (target.activeSelf != activate) {
                target.SetActive(activate);
            }
		} else {
            // Outside the ranges, and also before Run, the target is forced to the opposite state.
            if (target.activeSelf == activate) {
                target.SetActive(!activate);
            }
		}
		
        // have you been executed fully? STOP.
        if (allDone)
        {
            this.startTime = -1f;
            this.enabled = false;
        }
    }

    /// <summary>
    /// Used to start the timed activation operation
    /// </summary>
    public void Run()
    {
        this.startTime = GameTime.time;
        this.enabled = true;
    }
}
