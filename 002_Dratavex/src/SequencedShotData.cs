/*
 * Serializable pairing of a start time with the View shown then.
 */
using System;
using UnityEngine;


    [System.Serializable]
    public class SequencedShotData
    {
        public float Time;
        public View View;
    }
