/*
 * Drives a timed run of views. Awake wraps each serialized entry in a ShotWrapper, and Run stamps
 * the start time and schedules each shot's tweens offset by that shot's time. Step, called
 * repeatedly, switches the ViewController to the next view once its time arrives. The sequence
 * ends when the last view is current and its tweens are finished; Running is then cleared and
 * OnFinished fires once.
 */
using System;
using UnityEngine;


public class ShotSequence : MonoBehaviour
{
    private static string label = "ShotSequence";

    [SerializeField] private SequencedShotData[] _shotData;

    [NonSerialized] public ShotWrapper[] Shots;
    public ViewController ViewController;

    public int CurrentIndex { get; private set; } = -1;
    public ShotWrapper CurrentShot {
        get {
            if (CurrentIndex < 0) {
                return null;
            } else {
                return Shots[CurrentIndex];
            }
        }
    }
    public float StartTime { get; set; } = -1f;
    public bool Running { get; private set; } = false;
    public bool OnLastView {
        get {
            return CurrentIndex >= Shots.Length - 1;
        }
    }
    public bool Finished {
        get {
            // If the last view has no tweens, this becomes true as soon as that view is current.
            return OnLastView && Shots[Shots.Length - 1].TweenFinished;
        }
    }

    public Action<ShotSequence, ShotWrapper> OnSetShot;
    public Action<ShotSequence> OnFinished;

    private void Awake() {
        Shots = new ShotWrapper[_shotData.Length];

        for (int i = 0; i < _shotData.Length; ++i) {
            Shots[i] = new ShotWrapper(_shotData[i]);
        }
    }

    public void Run(bool runTweens = true) {
        if (Running) {
            return;
        }

        Running = true;
        StartTime = GameTime.time;

        if (runTweens) {
            for (int i = 0; i < Shots.Length; ++i) {
                // Each shot's start time is added as tween delay, so all animations are scheduled
                // up front relative to StartTime.
                Shots[i].RunTweens(Shots[i].Data.Time);
            }
        }

        Step();
    }

    public void Step() {
        // Catches completion on a later Step, when the last view's tweens finish after the switch
        // to it.
        if (Finished && Running) {
            Running = false;
            OnFinished?.Invoke(this);
        }

        if (!Running || OnLastView) {
            return;
        }

        // CurrentIndex starts at -1, so the first Step checks shot 0, and a shot timed at 0
        // becomes active inside Run itself. Only one shot advances per Step.
        if ((GameTime.time - StartTime) >= Shots[CurrentIndex + 1].Data.Time) {
            // Time to shift to next shot!
            SetActiveShot(CurrentIndex + 1);
        }
    }

    private void SetActiveShot(int n) {
        PrettyPrint.pprint("Setting active shot to " + Shots[n].Data.View.viewName, label, "#ffdd99");
        CurrentIndex = n;
        ViewController.ChangeShotToInstant(Shots[n].Data.View, 0f);
        OnSetShot?.Invoke(this, Shots[n]);

        // Covers a last view whose tweens are already finished at the moment it becomes active.
        if (Finished) {
            Running = false;
            OnFinished?.Invoke(this);
        }
    }
}

public class ShotWrapper
{
    public SequencedShotData Data { get; private set; }
    public SimpleTweenTransform[] Tweens { get; private set; }
    public string Key {
        get {
            return this.Data.View.viewName;
        }
    }

    public ShotWrapper(SequencedShotData data, bool pausable = true) {
        this.Data = data;

        var cont = this.Data.View.gameObject;
        this.Tweens = cont.GetComponentsInChildren<SimpleTweenTransform>();

        foreach (var t in this.Tweens) {
            t.Pausable = pausable;
        }
    }

    public void RunTweens(float delay = 0f) {
        foreach (var tween in this.Tweens) {
            // Adds to the stored delay, so calling twice offsets twice.
            tween.delay += delay;
            tween.Run();
        }
    }

    public bool TweenFinished {
        get {
            foreach (var tween in Tweens) {
                if (!tween.tween.Finished)
                    return false;
            }

            // A view with no tweens reports finished.
            return true;
        }
    }
}
