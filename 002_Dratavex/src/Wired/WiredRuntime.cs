/*
 * Holds an array of mouse element names and finds a Rewired map category by id. The search scans
 * ReInput.mapping.MapCategories and returns null when no category has that id.
 */
using Rewired;
using Rewired.ControllerExtensions;
using System.Runtime.CompilerServices;

namespace Wired
{
    public static class WiredRuntime
    {
        public static string[] mouseElementNames;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static InputMapCategory GetMapCategory(int id)
        {
            foreach (var map in ReInput.mapping.MapCategories)
                if (map.id == id)
                    return map;
            return null;
        }
    }
}
