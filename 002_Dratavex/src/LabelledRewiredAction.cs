/*
 * Serializable label paired with a Rewired action id and an enabled flag, which is off by default.
 */
using Rewired;

[System.Serializable]
public class LabelledRewiredAction
{
    public string label;
    [RewiredAction] public int action;
    public bool enabled = false;
}
