/*
 * Drives a menu tab's look and input from its selection state and from the last active controller.
 * Awake caches the Button and HardwareChangeListener on the same object. Initialize then
 * subscribes to controller changes and refreshes once, so it must run after Awake. OnSelected and
 * OnDeselected swap the fill and outline styles and show or hide the outline.
 */
using System.Runtime.CompilerServices;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
///     A prefab for a basic tab, generally for pause menu and equipment menu
///     Includes a Text field, and has a highlighted border state.
///     Handles localisation too.
/// </summary>
[RequireComponent(typeof(StaticStringLocaliser))]
public class BasicMenuTab : MenuTab
{
    [Header("References")] public TMPro.TextMeshProUGUI text;

    public RoundRectAuto outlineRect;
    public RoundRectAuto fillRect;

    public Button button;

    public HardwareChangeListener hardwareChangeListener;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Awake()
    {
        base.Awake();
        this.button = this.GetComponent<Button>();
        this.hardwareChangeListener = this.GetComponent<HardwareChangeListener>();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Initialize(MenuPage page)
    {
        base.Initialize(page);
        // Each controller change reruns RefreshRectAndButton, so the button state and fill border
        // follow the device in use.
        this.hardwareChangeListener.onControllerStateChanged += this.RefreshRectAndButton;
        this.RefreshRectAndButton();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnSelected()
    {
        this.fillRect.SetUseCases(RoundRect.RoundUseCase.MenuStateSelected);
        this.outlineRect.SetUseCases(RoundRect.RoundUseCase.MenuStateSelectedBorder);
        this.outlineRect.gameObject.SetActive(true);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void OnDeselected()
    {
        this.fillRect.SetUseCases(RoundRect.RoundUseCase.MenuStateNormal);
        this.outlineRect.SetUseCases(RoundRect.RoundUseCase.MenuStateNormalBorder);
        this.outlineRect.gameObject.SetActive(false);
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void RefreshRectAndButton()
    {
        var controllerType = ReInput.controllers.GetLastActiveControllerType();
        // The Button accepts pointer clicks only while the last active controller is not a
        // joystick.
        this.button.interactable = controllerType != ControllerType.Joystick;
        // The outline's left border, clamped to 0..8, becomes the fill's left border for
        // non-joystick input. An outline border of 12 gives 8, while a joystick always gives 2.
        var value = Mathf.Clamp(this.outlineRect.borders.left, 0f, 8f);
        var borders = this.fillRect.borders;
        borders.left = controllerType == ControllerType.Joystick ? 2f : value;
        // The edited borders are assigned back and the rect is rebuilt so the change appears.
        this.fillRect.borders = borders;
        this.fillRect.UpdateRect();
    }
}
