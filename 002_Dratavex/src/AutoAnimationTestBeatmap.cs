/*
 * Loads a named beatmap and, in Start, runs a fixed series of calls on it through nc and nctfac,
 * each with an integer, two numbers, the player character and either a two-letter string or a
 * tuple of such a string and two floats. Before the calls run, it finds the smallest beat number
 * among the beatmap's beats and keeps the value one below it. A local helper captures both the
 * beatmap and that value, so any beat it is given is re-timed against that value and appended to
 * the beatmap's events.
 */
using UnityEngine;
using DG.Tweening;
using System.Linq;
using Random = UnityEngine.Random;
using System.Runtime.CompilerServices;

public class AutoAnimationTestBeatmap : MonoBehaviour
{
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Start()
    {
        Beatmap beatmap = BeatmapLoader.Get("beatmap_autoanimationtest_autosave");
        // Takes the minimum Time.Beat over every beat and casts it to int, which truncates a
        // fractional minimum: a smallest beat of 4.5 becomes 4.
        int lowestBeatNumber = (int)beatmap.Beats.Min(beat => beat.Time.Beat);
        // One below the smallest beat number: with a smallest beat of 4 this is 3, and the helper
        // below passes it as the bar.
        int insertPosition = lowestBeatNumber - 1;

        // Overwrites the given beat's Time with common-time bar insertPosition, beat 1 + offset,
        // then appends it to Events; offset 0 lands on beat 1 and offset 2 on beat 3.
        void InsertBeat(BeatmapBeat beat, int offset)
        {
            beat.Time = TimeSignature.CommonTime.BeatTimingFromBarBeat(insertPosition, 1 + offset);
            beatmap.Events.Add(beat);
        }

        {
            // Within each group of three calls the third argument steps by halves, for example
            // 1.5, 2.0, 2.5, and the strings share a first letter.
            beatmap.nc(7, 1.0, 0.001, CharacterID.Player, "BA");
            beatmap.nc(9, 0.5, 1.0, CharacterID.Player, "BB");
            beatmap.nc(11, 0.0, 0.5, CharacterID.Player, "BC");

            beatmap.nc(2, 0.1, 1.5, CharacterID.Player, "BA");
            beatmap.nc(3, 0.8, 2.0, CharacterID.Player, "BB");
            beatmap.nc(4, 0.1, 2.5, CharacterID.Player, "BC");

            beatmap.nc(5, 0.1, 3.5, CharacterID.Player, "CA");
            beatmap.nc(6, 0.8, 4.0, CharacterID.Player, "CB");
            beatmap.nc(7, 0.1, 4.5, CharacterID.Player, "CC");

            beatmap.nc(8, 0.1, 5.5, CharacterID.Player, "CA");
            beatmap.nc(9, 0.8, 6.0, CharacterID.Player, "CB");
            beatmap.nc(10, 0.1, 6.5, CharacterID.Player, "CC");

            beatmap.nc(11, 0.1, 8.5, CharacterID.Player, "AA");
            beatmap.nc(12, 0.8, 9.0, CharacterID.Player, "AB");
            beatmap.nc(13, 0.1, 9.5, CharacterID.Player, "AC");

            beatmap.nc(14, 0.1, 10.5, CharacterID.Player, "AA");
            beatmap.nc(15, 0.8, 11.0, CharacterID.Player, "AB");
            beatmap.nc(16, 0.1, 11.5, CharacterID.Player, "AC");

            beatmap.nc(1, 0.2, 12.5, CharacterID.Player, "BA");
            beatmap.nc(2, 0.8, 13.0, CharacterID.Player, "BB");
            beatmap.nc(1, 0.2, 13.5, CharacterID.Player, "BC");

            beatmap.nc(1, 0.2, 14.5, CharacterID.Player, "BA");
            beatmap.nc(1, 0.8, 15.0, CharacterID.Player, "BB");
            // nctfac takes the string inside a tuple with two floats, where nc takes the string
            // alone.
            beatmap.nctfac(1, 0.2, 15.5, CharacterID.Player, new ("BA", -1f, 1f));

            beatmap.nc(5, 0.8, 16.5, CharacterID.Player, "AA");
            beatmap.nc(1, 0.8, 17.0, CharacterID.Player, "BB");
            beatmap.nctfac(1, 0.2, 17.5, CharacterID.Player, new ("BC", -1f, 1f));

            beatmap.nc(1, 0.2, 18.5, CharacterID.Player, "BA");
            beatmap.nc(1, 0.8, 19.0, CharacterID.Player, "BB");
            beatmap.nctfac(1, 0.2, 19.5, CharacterID.Player, new ("BC", -1f, 1f));

            beatmap.nc(3, 0.4, 20.5, CharacterID.Player, "AA");
            beatmap.nc(2, 0.4, 21.0, CharacterID.Player, "AB");
            beatmap.nctfac(3, 0.2, 21.5, CharacterID.Player, new ("AC", 0.2f, 1f));
        }
    }
}
