/*
 * String checks on Ink script lines: spotting lines with certain comment markers and extracting a
 * tag token containing "X_".
 */
using Ink.Runtime;
using System;
using System.Linq;
using UnityEngine;
using Debug = UnityEngine.Debug;

namespace Dratavex
{
    public class InkTimelineUtil : MonoBehaviour
    {
        public static bool IsSbLine(string line)
        {
            // A case-sensitive substring test, so only the listed all-upper and all-lower forms
            // match.
            if (new string[] { "//SHOT:", "//shot:", "//XPR:", "//xpr:", "//INT", "//int" }.Any(line.Contains))
                return true;
            return false;
        }

        public static string GetXTagString(string line)
        {
            // "text #X_a b" returns "X_a"; the first matching token wins.
            string[] tags = line.Split(new char[] { '#', ' ', '/' });
            foreach (string s in tags)
            {
                if (s.Contains("X_"))
                    return s.Trim();
            }

            return null;
        }
    }
}
