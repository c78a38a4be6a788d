using System.Runtime.CompilerServices;
using Rewired;
using TMPro;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
///     A settings item that looks stylistically like a button.
///     Sometimes needs to do different things, but often just needs to go to another menu panel.
/// </summary>
[RequireComponent(typeof(CanvasGroup))]
public class SettingsItemButton : SettingsItem
{
    [Divider("SettingsItemButton")] [Header("References")] [SerializeField] [RewiredAction]
    public int selectAction;

    public UnityEvent onPressButton;

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override void Initialize()
    {
        base.Initialize();
    }

    /// <summary>
    ///     Need this to return null because settings not required
    /// </summary>
    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override Setting GetSettingAsset()
    {
        return null;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void Update()
    {
        var myPlayer = ReInput.players.GetPlayer(0);

        if (myPlayer.GetButtonDown(this.selectAction)) this.PressButton();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void SetLabel(string newLabel)
    {
        var labelText = this.label.GetComponent<TMP_Text>();
        if (labelText != null) labelText.text = newLabel;
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public string GetLabel()
    {
        var labelText = this.label.GetComponent<TMP_Text>();
        if (labelText != null) return labelText.text;
        return "";
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public void PressButton()
    {
        this.onPressButton.Invoke();
    }

    [MethodImpl(MethodImplOptions.AggressiveInlining)]
    public override bool ShouldSettingBeIncluded()
    {
        var playerHasEnoughStrawberries = SettingsManager.instance.showAllDemos;
        #if UNITY_PS4
        var matchesPlatform = !PlatformHelper.PlatformMaskMatchesCurrentPlatform(Platform.Standalone);
        #else
        var matchesPlatform = !PlatformHelper.PlatformMaskMatchesCurrentPlatform(Platform.PS4);
        #endif

        return playerHasEnoughStrawberries && matchesPlatform;
    }
}
