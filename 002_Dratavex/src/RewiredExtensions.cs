/*
 * Lets a Rewired Player be asked about a RewiredAxisAction in its own button-call style,
 * forwarding to the action, which keeps the edge state.
 */
using Rewired;
using UnityEngine;

public static class RewiredExtensions {
    public static bool GetButtonDown(this Player player, RewiredAxisAction axisAction, RewiredAxisAction.Dir direction) {
        return axisAction.GetButtonDown(player, direction);
    }

    public static bool GetButton(this Player player, RewiredAxisAction axisAction, RewiredAxisAction.Dir direction) {
        return axisAction.GetButton(player, direction);
    }
}
