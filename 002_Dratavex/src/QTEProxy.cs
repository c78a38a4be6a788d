using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using System;
using System.Runtime.CompilerServices;

public class QTEProxy : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    /// <summary>
    /// Not serialized, so the beat and the selection flag are set only at runtime.
    /// </summary>
    [NonSerialized]
    public BeatmapQTEBeat QTEBeat;
    [NonSerialized]
    public bool _selectedBeat;

    public CanvasGroup CanvasGroup;
    public Image BackgroundImage;
    public TMP_Text TextStroke;
    public TMP_Text TextFill;

    public Action<QTEProxy> OnProxyUpdated;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void DragSync(PointerEventData eventData)
    {
        // Reads the transform rather than the pointer, dividing by UnitScale. Assigning the result
        // to a Vector2 drops the z component.
        QTEBeat.Position = transform.localPosition / Dratavex.RectLeague.UnitScale;
        OnProxyUpdated?.Invoke(this);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnBeginDrag(PointerEventData eventData)
    {
        // All three drag callbacks sync the position, so the beat matches the proxy at the start
        // of the drag, on every move and on release.
        DragSync(eventData);
    }
    
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDrag(PointerEventData eventData)
    {
        DragSync(eventData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEndDrag(PointerEventData eventData)
    {
        DragSync(eventData);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void MarkAsSelectedBeat(bool value)
    {
        // Yellow fill marks the selected beat, and white marks all others; the stroke colour is
        // left alone.
        TextFill.color = value ? Color.yellow : Color.white;
        _selectedBeat = value;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void SetText(string s)
    {
        TextStroke.text = s;
        TextFill.text = s;
        // Both text layers are set before listeners are notified, so listeners see the new text.
        OnProxyUpdated?.Invoke(this);
    }
}
