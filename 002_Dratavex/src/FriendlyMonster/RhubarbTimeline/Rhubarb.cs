using System;
using System.Globalization;
using UnityEngine;

namespace FriendlyMonster.RhubarbTimeline
{
    /// <summary>
    /// Conversions for Rhubarb lip sync text: a time in seconds ("1.25") is a frame of a hundredth
    /// of a second (125), and a mouth shape is its letter name ("B").
    /// </summary>
    public static class Rhubarb
    {
        public static int StringToFrame(string text) {
            float seconds = float.Parse(text.Trim(), CultureInfo.InvariantCulture);
            return Mathf.RoundToInt(seconds / 0.01f);
        }

        public static string FrameToString(int frame) {
            return (frame * 0.01f).ToString("0.00", CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// A name that is not a shape letter gives A, the enum's default.
        /// </summary>
        public static MouthShape GetPhonemeType(string name) {
            MouthShape shape;
            if (Enum.TryParse(name.Trim(), out shape)) {
                return shape;
            }
            return MouthShape.A;
        }

        public static string GetPhonemeName(MouthShape phoneme) {
            return phoneme.ToString();
        }
    }
}
