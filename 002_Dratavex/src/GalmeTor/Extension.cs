using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;

namespace GalmeTor {

	/// <summary>
	///  a static class that can contain extra methods, inherit them into class with 'using GalmeTor'
	/// </summary>
	public static class Extension {
		/// <summary>
		/// Turns the keyword on or off easily
		/// </summary>
		/// <param name="key"></param>
		/// <param name="drawLayersBuffer"></param>
		/// <param name="enabled"></param>
		public static void SetKeyword(this CommandBuffer drawLayersBuffer, string key, bool enabled) {
			if (enabled)
				drawLayersBuffer.EnableShaderKeyword(key);
			else
				drawLayersBuffer.DisableShaderKeyword(key);
		}


		public static void SetKeyword(this Material mat, string key, bool enabled) {
			if (enabled)
				mat.EnableKeyword(key);
			else
				mat.DisableKeyword(key);
		}

        /// <summary>
        /// Create a string from a list using linq
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="list"></param>
        /// <param name="delimeter"></param>
        /// <returns></returns>
        public static string AsString<T>(this IList<T> list, string delimeter = ", ", string name = null) {
            // The "name: " prefix appears only for a non-empty name. A null list prints as "[]",
            // the same as an empty one, e.g. {1,2} named "ids" gives "ids: [1, 2]".
            string namePrepend = string.IsNullOrEmpty(name) ? "" : name + ": ";

            if (list is null) {
                return namePrepend + "[]";
            }

            string[] elementStrings = new string[list.Count];
            for (int i = 0; i < elementStrings.Length; i++) {
                elementStrings[i] = list[i]?.ToString();
            }
            return namePrepend + "[" + string.Join(delimeter, elementStrings) + "]";
        }

        /// <summary>
        /// Both bounds are inclusive, so 5f.Between(0f, 5f) is true; NaN is always false.
        /// </summary>
        public static bool Between(this float value, float min, float max) {
            return ((value >= min) && (value <= max));
        }
        public static bool Between(this double value, double min, double max) {
            return ((value >= min) && (value <= max));
        }

        /// <summary>
        /// Returns false when no values are given.
        /// </summary>
        public static bool ContainsAny(this string str, params string[] values) {
            foreach (var value in values)
                if (str.Contains(value))
                    return true;

            return false;
        }

        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> source, int N) {
            // Enumerates source twice, once to count and once to skip. For 5 items and N = 2 it
            // skips 3; N above the count returns everything, and N <= 0 returns nothing.
            return source.Skip(Math.Max(0, source.Count() - N));
        }

        public static Color ToColor(this string hexcode) {
            // The parse result is ignored, so an invalid code returns whatever TryParseHtmlString
            // leaves in col.
            ColorUtility.TryParseHtmlString(hexcode, out var col);
            return col;
        }
    }

}
