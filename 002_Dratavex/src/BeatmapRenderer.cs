/*
 * Draws an editor timeline of VisibleMeasures measures starting at StartMeasure: alternating
 * measure backgrounds, a fine and a measure grid, a playhead, measure numbers, row labels, and a
 * marker for each beat in the row of its type prefix. In local space one beat is beatSize.x wide,
 * a measure is four beats, and the rows stack over beatSize.y. Each frame Update pages ahead with
 * the AudioClock, moves the playhead and handles the mouse: clicks on the grid add or remove beats
 * through BeatmapRecorder, clicks above it seek through OnPlayFrom, and clicks beside it page.
 * Beats only appear once RenderBeatmap has supplied a beatmap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class BeatmapRenderer : MonoBehaviour
{
    public AudioClock AudioClock;
    public Camera Cam;
    
    /// <summary>
    /// Raised with the clicked timing when the strip above the grid is clicked.
    /// </summary>
    public Action<BeatTiming> OnPlayFrom;
    public int StartMeasure = 1;
    public int VisibleMeasures = 4;
    /// <summary>
    /// Fine grid lines per measure; middle click cycles it through 4, 8 and 16.
    /// </summary>
    private int GridSegmentsPerMeasure = 4;
    public Vector2 beatSize = new Vector2(20, 80);
    
    public Shader Shader;
    public Color bgA = new Color(0.67f, 0.67f, 0.67f);
    public Color bgB = new Color(0.62f, 0.62f, 0.62f);
    public Color linesColor = new Color(0.0f, 0.0f, 0.0f, 0.305f);
    
    public BeatmapRecorder BeatmapRecorder;
    
    public GameObject HeaderPrefab;
    public GameObject IconPrefab;
    public bool ShowLabels = true;
    
    /// <summary>
    /// The order here sets the row of each beat type from the bottom up, and the color and label
    /// each one uses.
    /// </summary>
    public string[] BeatTypePrefixes = new[] {"slam", "qte", "catch_>", "catch_<", "catch_^"};
    
    public Dictionary<string, string> BeatTypeLabels = new Dictionary<string, string>()
    {
        {"catch_<", "Catch Left"},
        {"catch_^", "Catch Up"},
        {"catch_>", "Catch Right"},
        {"qte", "QTE"},
        {"slam", "Slam"},
    };
    
    /// <summary>
    /// Glyph text for the icon of each prefix; beat types matching no prefix get empty text.
    /// </summary>
    private Dictionary<string, string> BeatTypeIcons = new Dictionary<string, string>()
    {
        {"catch_<", "\uF060"},
        {"catch_^", "\uF062"},
        {"catch_>", "\uF061"},
        {"qte", "\uF192"},
        {"slam", "\uE242"},
    };
    
    /// <summary>
    /// Read with the same index as BeatTypePrefixes, so it needs at least as many entries as there
    /// are prefixes.
    /// </summary>
    public List<Color> BeatColors = new List<Color>();

    /// <summary>
    /// Beats in measures from StartMeasure up to and including this value are drawn.
    /// </summary>
    public int EndMeasure => StartMeasure + VisibleMeasures;
    /// <summary>
    /// Four beats per measure; with the defaults this is 20 × 4 × 4 = 320.
    /// </summary>
    public float Width => beatSize.x * VisibleMeasures * 4;
    public float Height => beatSize.y;

    private BeatmapGrid BeatmapGrid;
    private BeatmapGrid BeatmapGridMeasures;
    private List<BeatmapBackground> backgrounds = new List<BeatmapBackground>();
    private SingleLine playhead;

    private GameObject beatContainer, textContainer;
    private Beatmap _beatmap;
    
    /// <summary>
    /// Cleared when the user pages by hand, which stops automatic paging until the playhead falls
    /// inside the shown range again.
    /// </summary>
    private bool _trackingPlayhead = true;
    
    /// <summary>
    /// Shader is read here, so it must be set before Awake runs; both background materials share it
    /// and differ only in color.
    /// </summary>
    private void Awake()
    {
        matA = new Material(Shader);
        matB = new Material(Shader);
    }

    private void Start()
    {
        Render();
    }
    
    Material matA, matB;
    /// <summary>
    /// Backgrounds and text are rebuilt from scratch while the grid and playhead are reused; beats
    /// are redrawn only when renderBeats is true.
    /// </summary>
    public void Render(bool renderBeats = false)
    {
        RenderBackgrounds();
        RenderGrid();
        RenderPlayhead();
        RenderText();

        if (renderBeats)
        {
            RenderBeats(false);
        }
    }
    
    private void RenderPlayhead()
    {
        if (playhead == null)
        {
            var playheadGo = new GameObject("Playhead");
            playheadGo.transform.SetParent(transform);
            playheadGo.transform.localPosition = new Vector3(0, 0, 0);
            playhead = playheadGo.AddComponent<SingleLine>();
            playhead.Shader = Shader;
            playhead.SetColor(Color.white);
        }
        
        // The playhead mesh is one unit tall, so its y scale stretches it to the full grid height.
        playhead.transform.localScale = new Vector3(1, beatSize.y, 1);
    }

    private void RenderBackgrounds()
    {
        // Old measure backgrounds are destroyed first so a re-render never stacks a second set.
        foreach (var bg in backgrounds)
        {
            Destroy(bg.gameObject);
        }
        backgrounds.Clear();
        
        matA.color = bgA;
        matB.color = bgB;
        for (int i = 0; i < VisibleMeasures; i++)
        {
            var bgGo = new GameObject($"Measure {(i + 1)}");
            bgGo.transform.SetParent(transform);
            // Each background is one measure (four beats) wide and sits 100 units back along local
            // z from the grid, lines and text at z 0.
            bgGo.transform.localPosition = new Vector3(i * beatSize.x * 4, 0, 100);
            bgGo.transform.localScale = new Vector3(beatSize.x * 4, beatSize.y, 1);
            bgGo.transform.SetSiblingIndex(i);
            var bg = bgGo.AddComponent<BeatmapBackground>();
            // The renderer exists here because BeatmapBackground.Awake has already run inside
            // AddComponent; even measures use matA and odd ones matB.
            bg.MeshRenderer.sharedMaterial = ((i % 2) == 0) ? matA : matB;
            backgrounds.Add(bg);
        }
    }

    private void RenderGrid()
    {
        BeatmapGrid CreateGridGameObject(string name)
        {
            var go = new GameObject(name);
            go.transform.SetParent(transform);
            go.transform.localPosition = new Vector3(0, 0, 0);
            var grid = go.AddComponent<BeatmapGrid>();
            grid.Shader = Shader;
            return grid;
        }
        
        // Both grids are created once and reused; since their Shader is set after AddComponent,
        // the renderer only appears when SetColor runs.
        if (BeatmapGrid == null)
        {
            BeatmapGrid = CreateGridGameObject("Grid Lines");
            BeatmapGridMeasures = CreateGridGameObject("Grid Lines (Measures)");
            BeatmapGridMeasures.SetColor(new Color(0, 0, 0, 1));
        }

        // Both grids span the whole visible width, so their unit-square lines land on measure and
        // segment boundaries.
        var scaleVec = new Vector3(VisibleMeasures * beatSize.x * 4, beatSize.y, 1);
        BeatmapGrid.transform.localScale = BeatmapGridMeasures.transform.localScale = scaleVec;

        BeatmapGrid.SetColor(linesColor);
        // One line more than segments to close the right edge: 4 measures × 4 segments + 1 gives
        // 17 lines.
        BeatmapGrid.LineCount = VisibleMeasures * GridSegmentsPerMeasure + 1;

        BeatmapGridMeasures.LineCount = VisibleMeasures + 1;
    }

    private void RenderText()
    {
        if (this.textContainer != null)
        {
            Destroy(this.textContainer);
        }

        this.textContainer = new GameObject("Headers");
        textContainer.transform.SetParent(this.transform);
        textContainer.transform.localPosition = new Vector3(2.33f, 1f, 0);
        textContainer.transform.localScale = new Vector3(1, 1, 1);

        for (int i = 0; i < VisibleMeasures; i++)
        {
            var measureNum = i + StartMeasure;
            var textGo = Instantiate(HeaderPrefab, textContainer.transform);
            textGo.name = $"Header {measureNum}";
            textGo.transform.localPosition = new Vector3(i * beatSize.x*4, 0f, 0f);
            textGo.transform.SetSiblingIndex(i);
            
            var text = textGo.GetComponent<TextMeshPro>();
            text.text = $"{measureNum}";
        }

        if (ShowLabels)
        {
            for (int i = 0; i < BeatTypePrefixes.Length; i++)
            {
                var textGo = Instantiate(HeaderPrefab, textContainer.transform);
                var prefix = BeatTypePrefixes[i];
                var beatTypeLabel = BeatTypeLabels[prefix];
                textGo.name = $"Label {beatTypeLabel}";
                // Labels stack one row height apart, so with an 80-unit height and five prefixes
                // they sit at y = 0, 16, 32, 48 and 64.
                var yOffset = (i * beatSize.y) / (BeatTypePrefixes.Length);
                textGo.transform.localPosition = new Vector3(this.Width, yOffset, 0);
                var text = textGo.GetComponent<TextMeshPro>();
                text.text = $"{beatTypeLabel}";
            }   
        }
    }

    /// <summary>
    /// The whole container is destroyed and rebuilt; with no beatmap it stays empty.
    /// </summary>
    private void RenderBeats(bool refreshLER = true)
    {
        if (beatContainer != null)
        {
            Destroy(beatContainer);
        }

        if (_beatmap == null)
        {
            return;
        }

        beatContainer = new GameObject("Beats");
        beatContainer.transform.SetParent(transform);
        beatContainer.transform.localPosition = new Vector3(0f, 0f, 0f);
        beatContainer.transform.localScale = new Vector3(1, 1, 1);

        foreach (var beat in _beatmap.Beats)
        {
            // Markers for view and spine beat types are never drawn.
            if (beat.BeatTiming.measure >= StartMeasure && beat.BeatTiming.measure <= EndMeasure)
            {
                if (beat.BeatType == "mv_view")
                    continue;
                if (beat.BeatType == "mv_spine")
                    continue;
                
                var beatGo = new GameObject("Beat " + beat.BeatType);
                beatGo.transform.SetParent(beatContainer.transform);

                var line = new GameObject("Line");
                line.transform.SetParent(beatGo.transform);

                // The first prefix the type starts with gives its row, so qte_cross falls in the
                // qte row; no match gives -1, gray and empty icon text.
                int beatTypeIndex = Array.FindIndex(BeatTypePrefixes, prefix => beat.BeatType.StartsWith(prefix));
            
                Color color = beatTypeIndex > -1 ? BeatColors[beatTypeIndex] : Color.gray;
                // Each marker line fills exactly one row.
                float lineHeight = beatSize.y / BeatTypePrefixes.Length;
                line.transform.localScale = new Vector3(1f, lineHeight, 1f);
                
                float yOffset = (beatTypeIndex * beatSize.y) / (BeatTypePrefixes.Length);
                
                // With beatSize.x 20 and StartMeasure 5, a beat with TotalSixteenths 68 lands at
                // 68 / 4 × 20 − 4 × 80 = 20.
                float xOffset = (beat.BeatTiming.TotalSixteenths / 4f) * beatSize.x;
                xOffset -= (StartMeasure - 1) * beatSize.x*4;
                beatGo.transform.localPosition = new Vector3(xOffset, yOffset, 0);

                var lineRenderer = line.AddComponent<SingleLine>();
                lineRenderer.Shader = Shader;
                lineRenderer.SetColor(color);

                var iconGo = Instantiate(IconPrefab, beatGo.transform);
                iconGo.name = "Icon";
                iconGo.transform.localPosition = new Vector3(0, 0, 0);
                var rect = iconGo.GetComponent<RectTransform>();
                rect.sizeDelta = new Vector2(0, lineHeight);

                var text = iconGo.GetComponent<TextMeshPro>();
                text.text = beatTypeIndex > -1 ? BeatTypeIcons[BeatTypePrefixes[beatTypeIndex]] : "";
                var iconColor = Color.Lerp(color, Color.white, 0.5f);
                text.color = iconColor;
            }
        }
    }

    /// <summary>
    /// Stores the beatmap for later paging and redraws its beats at once.
    /// </summary>
    public void RenderBeatmap(Beatmap beatmap)
    {
        _beatmap = beatmap;
        RenderBeats();
    }

    private void MouseInteractions()
    {
        if (BeatmapRecorder == null)
        {
            return;
        }
        
        bool isLeftClick = Input.GetMouseButtonDown(0);
        // Left click wins if both buttons go down in the same frame.
        bool isRightClick = !isLeftClick && Input.GetMouseButtonDown(1);
        if (isLeftClick || isRightClick)
        {
            // Find the mouse position
            var mousePosition = Input.mousePosition;
            var worldPosition = Cam.ScreenToWorldPoint(mousePosition);
            var localPosition = transform.InverseTransformPoint(worldPosition);

            // Bounds are exclusive, so clicks exactly on an edge count as outside the grid.
            bool nearBeatmap = localPosition.x > 0 && localPosition.x < Width && localPosition.y > 0 && localPosition.y < Height;
            
            // A 30-unit strip directly above the grid is the seek area.
            bool nearPlayhead = (!nearBeatmap) && localPosition.x > 0f && localPosition.x < Width && localPosition.y >= Height && localPosition.y < Height+30;

            if (nearBeatmap || nearPlayhead)
            {
                var quantizeMode = BeatmapRecorder.QuantizeMode;
                float quantizeDistance;
                int clickedSixteenth;
                
                // Round modes snap to the nearest division and Next modes round up; the result
                // counts sixteenths from 1 at the page start.
                switch (quantizeMode)
                {
                    case Quantize.ClosestSixteenth:
                        quantizeDistance = beatSize.x / 4f;
                        // With beatSize.x 20 a sixteenth is 5 units, so a click at x = 47 gives 47
                        // / 5 = 9.4, rounded to 9, and sixteenth 10.
                        clickedSixteenth = 1 + Mathf.RoundToInt(localPosition.x / quantizeDistance);
                        break;
                    case Quantize.ClosestBeat:
                        quantizeDistance = beatSize.x;
                        clickedSixteenth = 1 + Mathf.RoundToInt(localPosition.x / quantizeDistance) * 4;
                        break;
                    case Quantize.ClosestMeasure:
                        quantizeDistance = beatSize.x * 4;
                        clickedSixteenth = 1 + Mathf.RoundToInt(localPosition.x / quantizeDistance) * 16;
                        break;
                    case Quantize.NextSixteenth:
                        quantizeDistance = beatSize.x / 4f;
                        clickedSixteenth = 1 + Mathf.CeilToInt(localPosition.x / quantizeDistance);
                        break;
                    case Quantize.NextBeat:
                        quantizeDistance = beatSize.x;
                        clickedSixteenth = 1 + Mathf.CeilToInt(localPosition.x / quantizeDistance) * 4;
                        break;
                    case Quantize.NextMeasure:
                        quantizeDistance = beatSize.x * 4;
                        clickedSixteenth = 1 + Mathf.CeilToInt(localPosition.x / quantizeDistance) * 16;
                        break;
                    default:
                        Debug.LogError("Unhandled quantize type: " + BeatmapRecorder.QuantizeMode);
                        return;
                }

                // The sixteenth can run past one beat; it goes to BeatTiming together with
                // StartMeasure and beat 1.
                var timing = new BeatTiming(StartMeasure, 1, clickedSixteenth, true);

                // A click in the seek strip only plays from that time and never edits beats.
                if (nearPlayhead)
                {
                    Debug.Log("Seek to " + timing);
                    OnPlayFrom?.Invoke(timing);
                    return;
                }
                
                int beatTypeCount = BeatTypePrefixes.Length;
                // The row comes from the height divided into equal bands: with height 80 and five
                // rows, y = 40 gives index 2, catch_>.
                int beatTypeIndex = (int)(localPosition.y / (Height / beatTypeCount));
                string beatType = BeatTypePrefixes[beatTypeIndex];
                // The qte row takes a single concrete type so clicks always record the same QTE
                // variant.
                if (beatType == "qte")
                {
                    beatType = "qte_cross"; // Just need one of the QTE prefixes
                }
                
                if (isLeftClick)
                {
                    BeatmapRecorder.RecordAdd(timing, beatType, quantizeMode);
                }
                else
                {
                    BeatmapRecorder.RecordRemove(timing, beatType);
                }
            }
            else if (localPosition.y > 0f && localPosition.y < Height) 
            {
                // Clicks up to 30 units left or right of the grid page back or forward by a whole
                // screen of measures.
                int prevMeasure = StartMeasure;
                if (localPosition.x > -30 && localPosition.x < 0)
                {
                    // Paging back stops at measure 1.
                    StartMeasure = Math.Max(1, StartMeasure - VisibleMeasures);
                }
                else if (localPosition.x > Width && localPosition.x < Width + 30)
                {
                    StartMeasure += VisibleMeasures;
                }

                if (prevMeasure != StartMeasure)
                {
                    // A manual page stops auto-scroll so the next Update does not jump back to the
                    // playhead.
                    this._trackingPlayhead = false;
                    RenderBeats(refreshLER: false);
                    RenderText();
                }
            }
        }
    }

    private void Update()
    {
        // Scroll to next page of measures
        bool rerender = false;
        // End time of the last visible measure, taken from its first beat and first sixteenth.
        var endMeasureTime = this.AudioClock.GetQuantizedTime(EndMeasure, 1, 1);
        var nowTime = this.AudioClock.LooseTimer();
        // A loop rather than one step, so a seek far ahead skips several pages in a single frame.
        while (_trackingPlayhead && nowTime > endMeasureTime)
        {
            rerender = true;
            this.StartMeasure += this.VisibleMeasures;
            endMeasureTime += this.VisibleMeasures * this.AudioClock.MeasureLength;
        }

        if (rerender)
        {
            RenderBeats(false);
            RenderText();
        }

        
        // Update the playhead position
        var measureStart = (this.AudioClock.StartTime + (StartMeasure - 1) * this.AudioClock.MeasureLength);
        // Seeing the playhead inside the shown pages turns automatic paging back on.
        if (nowTime >= measureStart && nowTime <= endMeasureTime)
        {
            this._trackingPlayhead = true;
            // If the page runs from 10 s to 18 s and the clock reads 12 s, the playhead sits a
            // quarter of the way, at 0.25 × Width.
            var x = Mathf.InverseLerp((float)measureStart, (float)endMeasureTime, (float)nowTime);
            playhead.transform.localPosition = new Vector3((float)x * this.Width, 0, 0);
        }
        else
        {
            // Outside the shown range the playhead is parked far below the grid.
            playhead.transform.localPosition = new Vector3(0, -10000, 0); // Just move it off screen
        }
        
        
        
        MouseInteractions();
        
        if (Input.GetMouseButtonDown(2)) // Middle click
        {
            // Doubling cycles 4, 8, 16 and then back to 4; Render leaves existing beat markers in
            // place.
            GridSegmentsPerMeasure *= 2;
            if (GridSegmentsPerMeasure > 16)
            {
                GridSegmentsPerMeasure = 4;
            }
            
            Render();
        }
    }
}
