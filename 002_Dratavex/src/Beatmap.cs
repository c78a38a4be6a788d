/*
 * Keeps a beatmap's beat list and edits it. Beats can be sorted by sixteenths, added unless an
 * equivalent one exists, removed, exported as markup, and searched for the view in force at a
 * given timing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class Beatmap {
    public List<BeatmapBeat> Beats = new List<BeatmapBeat>();

    public void Sort() {
        Sort(this.Beats);
    }

    public static void Sort(List<BeatmapBeat> Beats) {
        // Orders by total sixteenths only; List.Sort is not stable, so beats at the same timing
        // may change order.
        Beats.Sort((a, b) => a.BeatTiming.TotalSixteenths.CompareTo(b.BeatTiming.TotalSixteenths));
    }
    
    public BeatmapBeat AddBeatIfNotExists(BeatTiming beatTiming, string beatType, Quantize quantizedAs) {
        BeatmapBeat beat = null;
        switch (beatType) {
            case BeatTypes.mv_view:
                beat = new BeatmapViewBeat();
                break;
            case BeatTypes.mv_spine:
                beat = new BeatmapAnimateBeat();
                break;
            default:
                beat = new BeatmapBeat();
                break;
        }
        beat.BeatTiming = beatTiming.Clone();
        beat.BeatType = beatType;
        beat.QuantizedAs = quantizedAs;

        bool exists = false;
        // Spine beats skip the duplicate check, so several of them can share one timing.
        if(beat.BeatType == BeatTypes.mv_spine) {
            // Always allow dupes for spines
            exists = false;
        }
        else {
            // Type matching is loose, since either type may be a prefix of the other, so catch
            // matches catch_<; a duplicate makes this return null and nothing is added.
            exists = Beats.Any(b => b.BeatTypeMatches(beat.BeatType) && b.BeatTiming.Equals(beat.BeatTiming));
        }
        if (exists) {
            Debug.Log($"Beat already exists at {beat.BeatTiming}");
            return null;
        }

        Beats.Add(beat);
        return beat;
    }

    public BeatmapBeat RemoveBeatIfExists(BeatTiming beatTiming, string beatType) {
        // Uses the same loose type match as adding and removes only the first match; returns null
        // when nothing matches.
        var existing = Beats.FirstOrDefault(b => b.BeatTypeMatches(beatType) && b.BeatTiming.Equals(beatTiming));
        if(existing != null) {
            Beats.Remove(existing);
        }

        return existing;
    }

    public string AsMarkup(List<string> parts = null) {
        // Sorts this beatmap's list in place as a side effect.
        return BeatmapMarkup.AsMarkup(this, parts);
    }

    public string InferCurrentViewAt(BeatTiming beatTiming) {
        // Takes the last view beat in list order at or before the timing, so the list must be
        // sorted first for this to be the latest one; returns null if no view beat qualifies.
        var view = Beats.OfType<BeatmapViewBeat>().LastOrDefault(e => beatTiming.Equals(e.BeatTiming) || beatTiming > e.BeatTiming);
        return view?.ViewID;
    }
}
