using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

/// <summary>
/// Debug label that shows the old and new view IDs with their camera ortho sizes.
/// </summary>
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
        MusicVideo.OnViewChanged += OnViewChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnDisable()
    {
        MusicVideo.OnViewChanged -= OnViewChange;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void OnViewChange(MusicVideoViewChange viewChange)
    {
        // "---" remains only when both views are null; with only a new view the label starts with
        // "---".
        string label = "---";
        if (viewChange.OldView != null)
            label = $"{viewChange.OldView.ID} ({viewChange.OldView.Camera.orthographicSize})";
        if (viewChange.NewView != null)
            label = $"{label} -> {viewChange.NewView.ID} ({viewChange.NewView.Camera.orthographicSize})";
        Text.text = $"[{label}]";
    }
}
