/*
 * Creates one text field for each lyric in a vertical column, then fades each field in and out
 * every frame. The fade is driven by the audio clock's DSP time measured against per-line start
 * times held in two arrays. PreRenderTextFields runs once to build the fields, and Update reads
 * the fade arrays by the same row index.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;
using System.Runtime.CompilerServices;

public class LyricsTextRenderer : MonoBehaviour
{
    public LyricTextField[] TextFields;
    public Transform TextFieldsParent;
    public GameObject LyricsTextPrefab;
    public float LyricSpacingY = 32f;
    public float LyricsIndentX = 10f;
    public float LyricsFadeInDuration = 0.125f;
    public float LyricsFadeOutDuration = 0.125f;
    public AudioClock AudioClock;
    public double[] fadeInStartDspTimes;
    public double[] fadeOutStartDspTimes;
    public bool _initialized;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Awake()
    {
        // The array starts empty, so Update loops over nothing until PreRenderTextFields has run.
        TextFields = new LyricTextField[0];
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void PreRenderTextFields(Lyric[] lyrics)
    {
        if (_initialized)
        {
            Debug.LogError("Cannot call PreRenderTextFields multiple times");
            return;
        }

        // A second call is refused by the _initialized check, so the fields are built only once.
        TextFields = new LyricTextField[lyrics.Length];
        for (int yy = 0; yy < lyrics.Length; yy++)
        {
            GameObject lyricsTextObject = GameObject.Instantiate(LyricsTextPrefab);
            RectTransform lyricsTextRectTransform = lyricsTextObject.GetComponent<RectTransform>();
            lyricsTextRectTransform.SetParent(TextFieldsParent.transform, false);
            lyricsTextRectTransform.localScale = Vector3.one;
            // With the pivot and both anchors at the top-left, each field hangs from the parent's
            // top edge, and row yy sits yy * LyricSpacingY below it: with 32, row 2 is at -64.
            lyricsTextRectTransform.pivot = new Vector2(0f, 1f);
            lyricsTextRectTransform.anchorMax = new Vector2(0, 1f);
            lyricsTextRectTransform.anchorMin = new Vector2(0, 1f);
            lyricsTextRectTransform.anchoredPosition = new Vector2(0, -yy * LyricSpacingY);

            LyricTextField lyricTextField = lyricsTextObject.GetComponent<LyricTextField>();
            lyricTextField.Text = lyrics[yy].Text;

            TextFields[yy] = lyricTextField;
        }

        _initialized = true;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void Update()
    {
        // fadeInStartDspTimes and fadeOutStartDspTimes must each hold at least TextFields.Length
        // entries. This class never fills them.
        for (int yy = 0; yy < TextFields.Length; yy++)
        {
            float alpha = 0;

            double fadeInDuration = LyricsFadeInDuration;
            double fadeInStartTime = fadeInStartDspTimes[yy];
            // Progress is elapsed time divided by duration, clamped to 0..1: 0.0625 s after the
            // start with a 0.125 s duration gives 0.5, and any time before the start gives 0.
            double fadeInProgress = Mathf.Clamp01((float)(AudioClock.NowDSP - fadeInStartTime) / (float)fadeInDuration);
            // Lerping from 0 toward 1 makes alpha equal the fade-in progress.
            alpha = Mathf.Lerp(alpha, 1, (float)fadeInProgress);

            double fadeOutDuration = LyricsFadeOutDuration;
            double fadeOutStartTime = fadeOutStartDspTimes[yy];
            double fadeOutProgress = Mathf.Clamp01((float)(AudioClock.NowDSP - fadeOutStartTime) / (float)fadeOutDuration);
            // Lerping toward 0 multiplies alpha by (1 - fadeOutProgress). Once the fade-out has
            // fully run, alpha is 0 even when the fade-in is complete.
            alpha = Mathf.Lerp(alpha, 0, (float)fadeOutProgress);

            TextFields[yy].SetAlpha(alpha);
        }
    }
}
