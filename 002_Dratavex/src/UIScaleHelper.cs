/*
 * Scales this RectTransform evenly by scaleMultiplier times the ratio of the current UI scale
 * setting to defaultUIScale, once in Awake.
 */
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(RectTransform))]
public class UIScaleHelper : MonoBehaviour
{
    public float defaultUIScale;
    public float scaleMultiplier;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Awake()
    {
        this.UpdateUIScale();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnDestroy()
    {
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateUIScale()
    {
        var uiScale = Mgr_Settings.UIScale;
        // A setting of 1.5 with a default of 1 and a multiplier of 2 gives a local scale of 3 on
        // every axis.
        var d = uiScale / this.defaultUIScale;
        this.GetComponent<RectTransform>().localScale = (this.scaleMultiplier * d) * Vector3.one;
    }
}
