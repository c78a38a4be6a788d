/*
 * Draws a circular meter on top of the shared RoundBase shader setup and limits the drawn arc to
 * the startFrac–endFrac range. Setting either fraction re-runs Refresh, which also squares the
 * visible area to twice the radius.
 */
using UnityEngine;
using UnityEngine.Assertions;

[RequireComponent(typeof(MarginImage))]
[ExecuteInEditMode]
public class CircleMeter : RoundBase
{

    [SerializeField] [Range(0, 1)] float startFrac, endFrac;
    public float StartFrac {
        get => startFrac;
        set {
            startFrac = value;
            Refresh();
        }
    }
    public float EndFrac {
        get => endFrac;
        set {
            endFrac = value;
            Refresh();
        }
    }

    bool justCausedUpdate = false;


    protected override void Refresh() {

        // Skips any Refresh entered while this one is still running, so the base setup and
        // dimension write happen once per outer call.
        if (justCausedUpdate) return;
        justCausedUpdate = true;
        base.Refresh();
        
        myMarginImg.CanvasVisibleDimensions = radius * 2 * Vector2.one;
        justCausedUpdate = false;

        myMat.SetFloat("FracStart", startFrac);
        myMat.SetFloat("FracEnd", endFrac);
        
    }

} // inner oval main script ends
