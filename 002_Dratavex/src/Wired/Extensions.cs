/*
 * Extension helpers for two list edits, moving one item and removing several by index, and for a
 * Rewired Player. The Player helpers switch controller maps on or off, reapply map enabler rule
 * sets, read joystick ids and find rule sets by tag or by position. The Enable and Disable helpers
 * all go through SetAllMapsEnabled or SetMapEnabled, which set map.enabled directly. A lookup that
 * misses returns -1 or null, and the map and rule set lookups also log an error.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine;

namespace Wired
{
    public static class Extensions
    {
        /// <summary>
        /// Moves the item at oldIndex so it lands just before the item that was at newIndex. For
        /// [A,B,C,D], Move(0, 2) removes A to leave [B,C,D], lowers newIndex to 1 and inserts
        /// there, giving [B,A,C,D].
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void Move<T>(this List<T> list, int oldIndex, int newIndex)
        {
            var item = list[oldIndex];

            list.RemoveAt(oldIndex);

            // Removing the item shifted every later element down by one, so a target after
            // oldIndex must shift too. Without this, Move(0, 2) would give [B,C,A,D].
            if (newIndex > oldIndex) newIndex--;

            list.Insert(newIndex, item);
        }

        /// <summary>Removes multiple items from an IList at specified indexes.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveAt(this IList list, int[] indexes)
        {
            // Copy and sort indexes list
            int[] indexesCopy = new int[indexes.Length];
            // Sorting a copy leaves the caller's array unchanged and lets the indexes arrive in
            // any order.
            indexes.CopyTo(indexesCopy, 0);
            Array.Sort<int>(indexesCopy);

            for (int i = indexesCopy.Length - 1; i >= 0; i--) // iterate backward so indexes are not invalidated
            {
                // If an index appears twice, two elements are removed: for [A,B,C] with {1,1}, B
                // goes first, then C, which had shifted into slot 1.
                list.RemoveAt(indexesCopy[i]);
            }
        }

        /// <summary>
        /// Has the map enabler apply its rule sets again. The Enable and Disable helpers below set
        /// map.enabled without calling this.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RefreshMapRulesets(this Player player)
        {
            player.controllers.maps.mapEnabler.Apply();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableAllMaps(this Player player) { player.SetAllMapsEnabled(true); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableAllMaps(this Player player) { player.SetAllMapsEnabled(false); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetAllMapsEnabled(this Player player, bool value)
        {
            foreach (var map in player.controllers.maps.GetAllMaps())
            {
                map.enabled = value;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void EnableMap(this Player player, int mapId) { player.SetMapEnabled(mapId, true); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void DisableMap(this Player player, int mapId) { player.SetMapEnabled(mapId, false); }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void SetMapEnabled(this Player player, int mapId, bool value)
        {
            var map = player.controllers.maps.GetMap(mapId);
            // A missing map id is logged and then ignored instead of thrown, so the caller carries
            // on without an error.
            if (map == null)
            {
                Debug.LogError(WiredIndexer.LogPrefix + ": No map with Id " + mapId + " found. If you just recently created the map, please be aware that Editor-created Player Control Maps cannot be changed at runtime.");
                return;
            }

            map.enabled = value;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetJoystickID(this Player player)
        {
            Controller c = player.controllers.GetLastActiveController(ControllerType.Joystick);
            return c != null ? c.id : -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetJoystickID(this Player player, int index)
        {
            IList<Joystick> joys = player.controllers.Joysticks;
            // index is a position in this player's joystick list, not a joystick id; a position
            // past the end returns -1.
            if (joys.Count > index)
            {
                return joys[index].id;
            }
            return -1;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControllerMapEnabler.RuleSet GetRuleset(this Player player, string tag)
        {
            // List.Find returns the first rule set whose tag is exactly equal, so when tags repeat
            // the later rule sets are never returned here.
            var rs = player.controllers.maps.mapEnabler.ruleSets.Find(x => x.tag == tag);
            if (rs != null) return rs;
            Debug.LogError("RuleSet " + tag + " not found!");
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ControllerMapEnabler.RuleSet GetRuleset(this Player player, int index)
        {
            int current = 0;
            foreach (var ruleSet in player.controllers.maps.mapEnabler.ruleSets)
            {
                if (current == index) return ruleSet;
                else current++;
            }
            Debug.LogError("RuleSet " + index + " not found!");
            return null;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool DoesRulesetExist(this Player player, string tag)
        {
            // Checks without logging, so calling it before GetRuleset(string) avoids that method's
            // error log for a missing tag.
            foreach (var ruleSet in player.controllers.maps.mapEnabler.ruleSets)
            {
                if (ruleSet.tag == tag) return true;
            }

            return false;
        }
    }
}
