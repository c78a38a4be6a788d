
public class BeatmapBeat {
    public int Group = -1;
    public int EditorRow = -1;
    /// <summary>
    /// The absolute timing for this beat
    /// </summary>
    public BeatTiming BeatTiming;
    /// <summary>
    /// The *type* of this beat. Could be anything including the below
    /// </summary>
    public string BeatType;
    public Quantize QuantizedAs;

    /// <summary>
    /// By default, two types match when either one starts with the other.
    /// </summary>
    public bool BeatTypeMatches(string beatType, bool strict = false) {
        if (strict) {
            return this.BeatType == beatType;
        }
        else {
            // Throws if either type is null.
            return this.BeatType.StartsWith(beatType) || beatType.StartsWith(this.BeatType);
        }
    }    

    public override string ToString() {
        return $"{this.BeatTiming} {this.BeatType} [Quantize.{this.QuantizedAs}]";
    }
}

/// <summary>
/// A mood/music-video view
/// </summary>
public class BeatmapViewBeat: BeatmapBeat {
    public string ViewID;
    public float SwayDistMult = 1f;
    public float SwaySpdMult = 1f;

    public BeatmapViewBeat() {
        BeatType = BeatTypes.mv_view;
        // Group 1000 puts this beat in its own group block in the markup.
        Group = 1000;
    }
}

/// <summary>
/// Play an animation on a spine
/// </summary>
public class BeatmapAnimateBeat : BeatmapBeat {
    public string ViewID;
    public string SkeletonName;
    public string AnimationName;

    public BeatmapAnimateBeat() {
        BeatType = BeatTypes.mv_spine;
        Group = 1000;
    }
}
