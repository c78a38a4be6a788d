/*
 * Treats a Rewired axis as two buttons, one per direction, that fire when the raw value passes
 * plus or minus threshold.
 */
using UnityEngine;

[System.Serializable]
public class RewiredAxisAction {
    public bool wasLastCheckPositive;
    public bool wasLastCheckNegative;

    [RewiredAction]
    public string action;
    public float threshold;

    /// <summary>
    /// Returns true only on the check where that direction first passes the threshold. Each
    /// direction remembers its own last result, and that memory is updated only when that direction
    /// is queried.
    /// </summary>
    public bool GetButtonDown(Rewired.Player player, Dir direction) {
        float val = player.GetAxisRaw(action);

        bool res = false;

        if (direction == Dir.POSITIVE) {
            // For example, with threshold 0.5, successive values 0.3, 0.7 and 0.8 give false,
            // true, false.
            res = val > threshold && !wasLastCheckPositive;
            wasLastCheckPositive = val > threshold;
        }
        else {
            res = val < -threshold && !wasLastCheckNegative;
            wasLastCheckNegative = val < -threshold;
        }

        return res;
    }

    public bool GetButton(Rewired.Player player, Dir direction) {
        float val = player.GetAxisRaw(action);

        if (direction == Dir.POSITIVE) {
            return val > threshold;
        }
        else {
            return val < -threshold;
        }
    }

    public enum Dir : int {
        POSITIVE,
        NEGATIVE
    }
}
