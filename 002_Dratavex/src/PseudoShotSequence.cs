using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Steps through authored shots by elapsed time and shows only the focused one. InitializeShots
/// builds one PseudoShot per container plus a lookup by key. This class never sets running or
/// startTime itself, so the caller must set both before calling UpdateFocused repeatedly.
/// </summary>
public class PseudoShotSequence : MonoBehaviour
{
    [Serializable]
    public class SequencedShot
    {
        public float time;
        public bool autoplay;
        public string key;
        public GameObject shotContainer;
        [HideInInspector] public PseudoShot pseudoShot;
        [HideInInspector] public int index;
    }

    [SerializeField]
    public SequencedShot[] shots;
    public Dictionary<string, SequencedShot> map;

    public int focused = -1;
    public SequencedShot FocusedShot {
        get {
            if (shots != null && focused >= 0 && focused < shots.Length) {
                return shots[focused];
            }

            return null;
        }
    }

    public bool running = false;
    public float startTime = -1f;

    private void Start() {
        InitializeShots();
    }

    public void InitializeShots() {
        // A non-null map doubles as the done-once flag, so repeat calls do nothing.
        if (map != null)
            return;

        map = new Dictionary<string, SequencedShot>();

        for (int i = 0; i < shots.Length; ++i) {
            // A shot that already has a PseudoShot keeps its index and is not added to map.
            if (shots[i].pseudoShot == null) {
                //Only set up if not instantiated! hacky
                shots[i].pseudoShot = new PseudoShot(shots[i].shotContainer);
                shots[i].index = i;
                map[shots[i].key] = shots[i];
            }
        }
    }

    public void UpdateFocused(bool autoshow = true) {
        if (!running) return;

        float elapsed = GameTime.time - startTime;
        // Advances at most one shot per call. With times 0, 2 and 5, elapsed 2.5 and focused at
        // -1, the first call focuses 0, the second focuses 1, and the third stays put.
        if (focused < shots.Length - 1) {
            if (elapsed >= shots[focused + 1].time) 
            {
                focused++;

                if (autoshow) {
                    ShowFocusedOnly();
                }
            }
        }
    }

    public void ShowFocusedOnly() {
        for (int i = 0; i < shots.Length; ++i) {
            // Needs InitializeShots first, since every shot's pseudoShot is dereferenced.
            shots[i].pseudoShot.ShowContents(i == focused);
        }
    }


}
