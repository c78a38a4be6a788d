/*
 * Draws the whole rounded rectangle: after the base Refresh it fixes the arc fractions at 0 and 1,
 * and a flag blocks nested Refresh calls.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(MarginImage))]
[ExecuteInEditMode]
public class RoundRect : RoundBase
{
    bool justCausedUpdate = false;
    protected override void Refresh() {
        if (justCausedUpdate) return;
        justCausedUpdate = true;
        base.Refresh();
        justCausedUpdate = false;
        myMat.SetFloat("FracStart", 0);
        myMat.SetFloat("FracEnd", 1);
    }

}// Outer oval main script ends.
