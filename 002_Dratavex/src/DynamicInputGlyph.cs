/*
 * Shows one action's input binding as a set of glyph listeners and refreshes the one that matches
 * the device last used. OnEnable builds maxNumberOfGlyphs copies of the prefab under this object.
 * If a RewiredActionGlyph sits on the same object, it takes over that component's action and
 * bindings and disables it. OnDisable destroys every glyph. RefreshGlyph runs on hardware or
 * action changes and maps slot 0 to the keyboard/mouse binding and every other slot to the first
 * joystick binding.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     A glyph that can change depending on the currently connected hardware.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
[AddComponentMenu("UI/Dynamic Input Glyph")]
public class DynamicInputGlyph : MonoBehaviour
{
    [Header("Tweaks")] [SerializeField] public int maxNumberOfGlyphs;

    [Header("Refs")] [SerializeField] public CanvasGroup canvasGroup;

    [HideInInspector] [SerializeField] [RewiredAction]
    public int action;

    [SerializeField] public GameObject inputGlyphPrefab;

    [HideInInspector] [SerializeField] public RewiredActionElement actionElement;

    [NonSerialized] public List<ControllerElementListener> glyphs;

    public int GlyphCount
    {
        [MethodImpl(MethodImplOptions.AggressiveInlining)]
        get => this.glyphs.Count;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnEnable()
    {
        // A fresh list is made on each enable, because OnDisable's resize to zero destroyed the
        // previous glyphs.
        this.glyphs = new List<ControllerElementListener>(this.maxNumberOfGlyphs);

        this.UpdateGlyphListSize(this.maxNumberOfGlyphs);
        var rewiredActionGlyph = this.GetComponent<RewiredActionGlyph>();
        if (rewiredActionGlyph != null)
        {
            // The other component's settings are copied before it is disabled, which leaves this
            // component as the only driver of the glyphs.
            this.action = rewiredActionGlyph.action;
            this.actionElement = rewiredActionGlyph.actionElement;
            rewiredActionGlyph.enabled = false;
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnDisable()
    {
        this.UpdateGlyphListSize(0);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnHardwareTypeChanged()
    {
        this.RefreshGlyph();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void OnActionChanged(int actionId)
    {
        this.action = actionId;
        this.RefreshGlyph();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshGlyph()
    {
        var currentController = ReInput.controllers.GetLastActiveControllerType();
        if (this.actionElement == null)
            return;

        // The predicate also tests the current controller. When a joystick was used last, keyIndex
        // is -1 and slot 0 gets no binding.
        var keyIndex = this.actionElement.pairs.FindIndex(
            x => (x.controllerType == ControllerType.Keyboard ||
                  x.controllerType == ControllerType.Mouse) &&
                 (currentController == ControllerType.Keyboard ||
                  currentController == ControllerType.Mouse));
        // Find the keyboard or mouse element binding for this action
        var keyBinding = (keyIndex < 0) ? null : this.actionElement.pairs[keyIndex];
        // Find the first joystick element binding for this action
        var joystickIndex = this.actionElement.pairs.FindIndex(x => x.controllerType == ControllerType.Joystick);
        var joystickBinding = (joystickIndex < 0) ? null : this.actionElement.pairs[joystickIndex];

        // Enable the correct glyphs
        for (var i = 0; i < this.glyphs.Count; i++)
        {
            var glyph = this.glyphs[i];
            // Only the slot for the device in use is force-refreshed: slot 0 for keyboard or
            // mouse, slot 1 for a joystick. Other slots only get their fields updated.
            var isCurrentControllerGlyph = (i == 0 &&
                                            (currentController == ControllerType.Keyboard ||
                                             currentController == ControllerType.Mouse)) ||
                                           (i == 1 && currentController == ControllerType.Joystick);
            RewiredActionElementPair controllerBinding;
            if ((i == 0 &&
                 (currentController == ControllerType.Keyboard || currentController == ControllerType.Mouse)) ||
                (i == 1 && currentController == ControllerType.Joystick))
                controllerBinding = i == 0 ? keyBinding : joystickBinding;
            else
                controllerBinding = i == 0 ? keyBinding : joystickBinding;

            if (controllerBinding != null)
            {
                var element = this.glyphs[i];
                element.controllerType = controllerBinding.controllerType;
                element.targetId = controllerBinding.elementIdentifierId;
                element.axisRange = controllerBinding.axisRange;
                if (isCurrentControllerGlyph) element.ForceRefresh();
            }
            else
            {
                // A slot with no binding is pointed at target -1 on a joystick with the full axis
                // range.
                var element = this.glyphs[i];
                element.controllerType = ControllerType.Joystick;
                element.targetId = -1;
                element.axisRange = ControllerElementListener.FlexibleAxisRange.Full;
                if (isCurrentControllerGlyph) element.ForceRefresh();
            }
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetNullGlyph()
    {
        foreach (var glyph in this.glyphs)
        {
            // Every glyph gets target -1 and is refreshed at once, while its controller type and
            // axis range stay as they were.
            glyph.targetId = -1;
            glyph.ForceRefresh();
        }
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public int GetAction()
    {
        return this.action;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void UpdateGlyphListSize(int length)
    {
        // Growing instantiates the prefab as a child, takes its listener, turns debug mode off and
        // links the SpriteRef on the same object.
        while (this.glyphs.Count < length)
        {
            var go = Instantiate(this.inputGlyphPrefab, this.transform);
            var newGlyph = go.GetComponent<ControllerElementListener>();
            newGlyph.isDebugMode = false;
            newGlyph.spriteRef = go.GetComponent<SpriteRef>();
            this.glyphs.Add(newGlyph);
        }

        while (this.glyphs.Count > length)
        {
            // Shrinking always removes the element at index length. Going from 4 to 2 removes
            // index 2 twice: first the old third glyph, then the old fourth.
            Destroy(this.glyphs[length].gameObject);
            this.glyphs.RemoveAt(length);
        }
    }
}
