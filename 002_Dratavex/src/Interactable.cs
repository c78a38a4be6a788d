/*
 * A RectTransform-based UI base that stores its own interactable flag and a flag for its parents.
 * It reports input as allowed only when both flags are true. The pointer enter and click handlers
 * do nothing here and are virtual for subclasses.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

[RequireComponent(typeof(RectTransform))]
public class Interactable : UIBehaviour, IPointerEnterHandler, IPointerClickHandler
{
    [SerializeField] public bool _interactable;
    public bool _areParentsInteractable;
    public readonly List<CanvasGroup> canvasGroupCache;

    public bool interactable
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this._interactable;
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        set => this._interactable = value;
    }

    public RectTransform rectTransform
    {
        // The as-cast gives null for a plain Transform, but RequireComponent keeps a RectTransform
        // on the object.
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this.transform as RectTransform;
    }

    /// <summary>
    ///     Get whether this interactable should process input, regardless if the button is currently enabled
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public bool IsInteractable()
    {
        return this._interactable && this._areParentsInteractable;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnCanvasGroupChanged() { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public virtual void OnPointerEnter(PointerEventData eventData) { }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public virtual void OnPointerClick(PointerEventData eventData) { }
}
