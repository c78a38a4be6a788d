/*
 * Runs the ring prompts of a rhythm minigame. BeatmapBuild makes one hidden ring per QTE beat and
 * links consecutive rings of one group. Init converts their beat timings to audio time, schedules
 * the links and sorts the rings. Each frame, Update shows and animates rings as their time comes,
 * spawns due links, grades presses against the focused ring, fails rings whose window has passed
 * and moves focus on, sending every pop through HandlePop for haptics and screen effects.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ConstellationDrawer : MonoBehaviour
{
    public List<RingQTE> RingQTEs = new List<RingQTE>();
    /// <summary>
    /// Index into RingQTEs of the only ring a press can hit; it moves forward one ring each time
    /// that ring pops.
    /// </summary>
    private int focusedIndex = 0;
    public AudioClock AudioClock;
    public AudioLogger AudioLogger;

    public GameObject RingQTEPrefab;
    public GameObject RingQTEContainer;

    public PerformanceEffects PerformanceEffects;

    private Rewired.Player player;
    private bool initialized;

    public SO_OneShotGamepadFeedback FeedbackHit1;
    public SO_OneShotGamepadFeedback FeedbackHit2;
    public SO_OneShotGamepadFeedback FeedbackHit3;
    private SO_OneShotGamepadFeedback[] _feedbackHits;

    public Vector2 AutoPlaceMin = new Vector2(-1200, 0);
    public Vector2 AutoPlaceMax = new Vector2(1200, 500);
    public int AutoplaceRowCount = 6;

    private void Awake()
    {
        _feedbackHits = new SO_OneShotGamepadFeedback[] { FeedbackHit1, FeedbackHit2, FeedbackHit3 };
    }

    void Start()
    {
        player = Rewired.ReInput.players.GetPlayer(0);
    }

    List<ConnectionData> _connections = new List<ConnectionData>();

    public void BuildFromBeatmap(Beatmap beatmap)
    {
        // Cleared so Update stays idle until Init runs on the new rings.
        initialized = false;

        foreach (var ringQTE in RingQTEs)
        {
            GameObject.Destroy(ringQTE.gameObject);
        }
        RingQTEs.Clear();
        foreach (var connection in _connections)
        {
            connection.Despawn();
        }
        _connections.Clear();

        for (int i = 0; i < beatmap.Beats.Count; i++)
        {
            BeatmapBeat chartBeat = beatmap.Beats[i];
            if(BeatTypes.QTETypes.Contains(chartBeat.BeatType))
            {
                GameObject ringQTEObj = GameObject.Instantiate(RingQTEPrefab, RingQTEContainer.transform);
                RingQTE ring = ringQTEObj.GetComponent<RingQTE>();
                ring.BeatTiming = chartBeat.BeatTiming.Clone();
                ring.Group = chartBeat.Group;
                ringQTEObj.SetActive(false);
                RingQTEs.Add(ring);
            }
        }

        for (int i = 0; i < RingQTEs.Count; i++)
        {
            var ringQTE = RingQTEs[i];
            ringQTE.name = $"QTE {i}";
            RingQTE nextRingQTE = i < RingQTEs.Count - 1 ? RingQTEs[i + 1] : null;
              
            // Only neighbours in list order that share a group of 0 or more are linked, so group
            // -1 rings stand alone and three rings in one group get two links.
            if (nextRingQTE != null && ringQTE.Group >= 0 && ringQTE.Group == nextRingQTE.Group)
            {
                ConnectionData conData = new ConnectionData();
                conData.ConnectFrom = ringQTE;
                conData.ConnectTo = nextRingQTE;
                conData.ConnectDuration = QTETweaks.DefaultConnectDuration;
                ringQTE.Connections.Add(conData);
                nextRingQTE.Connections.Add(conData);
                // _connections is cleared at the start of each build, so it only holds the links
                // made by this build.
                _connections.Add(conData);
            }
        }
    }

    public void AutoPosition()
    {
        // With the defaults, a 2400 wide span over 6 columns gives a spacing of 480, so x runs
        // -1200, -720, and so on up to 1200.
        float xInterval = (AutoPlaceMax.x-AutoPlaceMin.x) / (AutoplaceRowCount-1);
        int column=0;
        int group=-1;
        for (int i = 0; i < RingQTEs.Count; i++)
        {
            var ringQTE = RingQTEs[i];
            // Each new group restarts at the left column; a group longer than AutoplaceRowCount
            // wraps back to the left through the modulo below.
            if (ringQTE.Group != group)
            {
                column = 0;
                group = ringQTE.Group; 
            }
            float x = AutoPlaceMin.x + (column%AutoplaceRowCount) * xInterval;
            float y = Random.Range(AutoPlaceMin.y, AutoPlaceMax.y);
            ringQTE.transform.localPosition = new Vector3(x, y, 0);
            column++;
        }
    }
    
    public void Init(bool autoPosition = false)
    {
        focusedIndex = 0;

        // With no rings it returns before setting initialized, leaving Update idle.
        if (RingQTEs.Count == 0) return;
        for (int i = 0; i < RingQTEs.Count; i++)
        {
            var qte = RingQTEs[i];
            qte.gameObject.SetActive(false);
            // The conversion goes through AudioClock, which Performance sets up before calling
            // Init; StartTime is derived from BeatTimeDsp, so this loop must run before the link
            // loop below.
            qte.BeatTimeDsp = qte.BeatTiming.AsDspTime(AudioClock);
        }

        foreach (var connection in _connections)
        {
            connection.Reset();
            // A link starts drawing DefaultConnectDelay seconds after its ConnectTo ring appears.
            connection.StartTimeDsp = connection.ConnectTo.StartTime + QTETweaks.DefaultConnectDelay;
            Debug.Log($"Connection {connection.ConnectFrom} -> {connection.ConnectTo} starts at {connection.StartTimeDsp}");
        }        
        
        // Sort RingQTEs
        RingQTEs.Sort(delegate(RingQTE a, RingQTE b) { return a.BeatTimeDsp.CompareTo(b.BeatTimeDsp); });
        
        // Update only starts reading the rings once their times and order are set.
        initialized = true;
    }
    
    void Update()
    {
        if (!initialized) return;
        // One clock reading serves the whole frame, so rings, links and grading agree.
        double dspTime = AudioClock.LooseTimer();
        
        for (int i = 0; i < RingQTEs.Count; i++)
        {
            var qte = RingQTEs[i];
            if (dspTime >= qte.StartTime)
            {
                qte.gameObject.SetActive(true);
                qte.Step(dspTime, false);
            }
        }
        
        RenderConnections(dspTime);

        bool presssed = player.GetButtonDown("MGPressCross");
        // ElementAtOrDefault gives null once focus has passed the last ring, so presses then do
        // nothing.
        RingQTE focusedQTE = RingQTEs.ElementAtOrDefault(focusedIndex);
        if (presssed && focusedQTE != null && !focusedQTE.Popped)
        {
            double beatOffset = dspTime - focusedQTE.BeatTimeDsp;
            string string_offset = beatOffset >= 0 ? $"+{beatOffset:F3}" : $"{beatOffset:F3}";
            string log_string = $"[QTE {(focusedIndex + 1)}] {string_offset}";
                
            // A press outside W_IGNORE_PAST is only logged and leaves the ring unpopped, so it can
            // still be hit or time out.
            if (BeatTiming.InWindow(beatOffset, QTETweaks.W_IGNORE_PAST))
            {
                // Windows are tried from narrowest to widest, and the first one that holds the
                // offset names the grade.
                if (BeatTiming.InWindow(beatOffset, QTETweaks.W1))
                {
                    AudioLogger.Log(log_string + " Perfect");
                }
                else if (BeatTiming.InWindow(beatOffset, QTETweaks.W2))
                {
                    AudioLogger.Log(log_string + " Good");
                }
                else if (BeatTiming.InWindow(beatOffset, QTETweaks.W3))
                {
                    AudioLogger.Log(log_string + " OK");
                }
                else if (BeatTiming.InWindow(beatOffset, QTETweaks.W4))
                {
                    AudioLogger.Log(log_string + " Poor");
                }
                else if (BeatTiming.InWindow(beatOffset, QTETweaks.W5))
                {
                    AudioLogger.Log(log_string + " Barely");
                }
                else
                {
                    AudioLogger.Log(log_string + " Miss!");
                }
                // Only W5 decides success, so the "Miss!" grade above pops the ring as a failure.
                bool success = BeatTiming.InWindow(beatOffset, QTETweaks.W5);
                focusedQTE.Pop(success);
                HandlePop(focusedQTE, success);
            }
            else
            {
                AudioLogger.Log(log_string + " hit ignored, way out of range.");
            }
        }
        
        for (int i = 0; i < RingQTEs.Count; i++)
        {
            var qte = RingQTEs[i];
            // A ring still unpopped once its W5 window has closed fails on its own, whether or not
            // it had focus.
            if (!qte.Popped && dspTime > qte.BeatTimeDsp + QTETweaks.W5)
            {
                qte.Pop(false);
                HandlePop(qte, false);
                AudioLogger.Log($"[QTE {(i + 1)}] Miss! (no press)");
                if (i != focusedIndex)
                {
                    AudioLogger.Log($"[QTE {(i + 1)}] Warning: missed QTE was not focusedIndex / impossible to hit!", true, true);
                }
            }
        }

        // focusedQTE was read before the timeout loop, so a focused ring that timed out this frame
        // also moves focus; focus moves by at most one ring per frame.
        if (focusedQTE != null && focusedQTE.Popped)
        {
            focusedIndex += 1;
        }
    }

    private void RenderConnections(double dspTime)
    {
        for (int i=0; i < _connections.Count; i++)
        {
            var connection = _connections[i];
            // Fired keeps a link from spawning twice, and links despawned by a pop stay down until
            // Init resets them.
            if (!connection.Fired && dspTime >= connection.StartTimeDsp)
            {
                Debug.Log($"Firing connection {i} at {dspTime:F3}");
                connection.Spawn(RingQTEContainer, ConstellationConnectionPrefab);  
            }
        }
    }
    
    
    #region Feedback
    public GameObject ConstellationConnectionPrefab;

    SO_OneShotGamepadFeedback GetFeedback(RingQTE qte, bool success)
    {
        // Random.Range with ints excludes the top value, so the pick is one of indices 0 to 2.
        return _feedbackHits[Random.Range(0, _feedbackHits.Length)];
    }

    public void HandlePop(RingQTE qte, bool success)
    {
        // Hits rumble the gamepad when haptics are on and pulse the camera; misses get a chromatic
        // aberration pulse instead.
        if (success)
        {
            if (QTETweaks.HapticsEnabled)
            {
                Scr_GamepadManager.Instance.PlayGamepadFeedback(GetFeedback(qte, success), Dratavex.Side.Both, QTETweaks.HapticSpeed, QTETweaks.HapticIntensity);
            }
            
            PerformanceEffects.CameraPulse(QTETweaks.CamPulseScale, 1, QTETweaks.CamPulseDuration, Easing.EaseInOutSine);
        }
        else
        {
            PerformanceEffects.ChromaticAberrationPulse(QTETweaks.CAIntensity, QTETweaks.CADuration, QTETweaks.CASplit);
        }
    }
    
    #endregion
}
