/*
 * Shows the camera view changes raised by MusicVideo in a UI Text, giving each view's ID and
 * orthographic size.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class MusicVideoAnimationLabel : MonoBehaviour
{
    public MusicVideo MusicVideo;
    public Text Text;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        Text = GetComponent<Text>();
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnEnable()
    {
        // The handler is subscribed only while the component is enabled, and removed in OnDisable.
        MusicVideo.OnSetView += OnViewChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        MusicVideo.OnSetView -= OnViewChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnViewChange(MusicVideoViewChange viewChange)
    {
        string label = "---";
        // Builds the text from whichever views exist. With no old view and a new view "A" at size
        // 5, the result is "[--- -> A (5)]". With only an old view it is "[A (5)]", and with
        // neither it is "[---]".
        if (viewChange.OldView != null)
            label = $"{viewChange.OldView.ID} ({viewChange.OldView.Cam.orthographicSize})";
        if (viewChange.View != null)
            label = $"{label} -> {viewChange.View.ID} ({viewChange.View.Cam.orthographicSize})";
        Text.text = $"[{label}]";
    }
}
