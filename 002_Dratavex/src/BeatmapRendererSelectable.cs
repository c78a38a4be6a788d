/*
 * Unity editor component that draws a paged beatmap timeline. It shows alternating measure
 * backgrounds, grid lines, measure headers and a playhead, and draws each beat as a coloured line
 * with an icon placed in a row. Render rebuilds the static parts and can also rebuild the beats.
 * RenderBeats recreates every beat object from the current beatmap and records each one in
 * RenderedBeats under a "row_timing" key, which mouse clicks rebuild to find a beat to select or
 * remove. Update pages the view forward with the audio clock until the user scrolls, moves the
 * playhead, and handles mode toggles, quantize cycling, deletion, bracket nudges and dragging.
 * Additions and removals go through BeatmapRecorder.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

public class BeatmapRendererSelectable : MonoBehaviour
{
    public BeatmapBeat Selected;

    public AudioClock AudioClock;
    public AudioTools AudioTools;
    public Camera Cam;

    /// <summary>
    /// Number of measures one mouse wheel notch moves the view.
    /// </summary>
    public int ScrollByMeasures = 3;
    /// <summary>
    /// Rows split beatSize.y. The automatic row search starts at row 1, and the last row holds view
    /// beats.
    /// </summary>
    public int Rows = 5;
    /// <summary>
    /// Scrolling can take this as low as 1 - VisibleMeasures, which shows measures below 1 tinted
    /// and headed "Setup".
    /// </summary>
    public int StartMeasure = 1;
    public int VisibleMeasures = 4;
    /// <summary>
    /// x is the width of one beat, so one measure spans 4 * x. y is the full height of the
    /// timeline.
    /// </summary>
    public Vector2 beatSize = new Vector2(20, 80);
    public Shader Shader;
    public Color bgA = new Color(0.67f, 0.67f, 0.67f);
    public Color bgB = new Color(0.62f, 0.62f, 0.62f);
    public Color linesColor = new Color(0, 0, 0, 0.305f);
    public BeatmapRecorder BeatmapRecorder;
    public MusicVideo MusicVideo;
    public UnityEngine.GameObject HeaderPrefab;
    public UnityEngine.GameObject IconPrefab;

    /// <summary>
    /// Keys are the row and BeatTiming.ToString() joined by an underscore. Clicks rebuild the same
    /// key from the click position, so both sides must format it the same way.
    /// </summary>
    public Dictionary<string, BeatmapBeat> RenderedBeats = new();
    /// <summary>
    /// RenderBeats reads this dictionary directly, so a beat type with no entry here throws
    /// KeyNotFoundException.
    /// </summary>
    private Dictionary<string, string> BeatTypeIcons = new Dictionary<string, string>
    {
        {BeatTypes.MV_VIEW, "\uE4DF"},
        {BeatTypes.MV_SPINE, "\uF192"},
        {BeatTypes.CATCH_LEFT, "\uF060"},
        {BeatTypes.CATCH_UP, "\uF062"},
        {BeatTypes.CATCH_RIGHT, "\uF061"},
        {BeatTypes.QTE_CIRCLE, "\uF111"},
        {BeatTypes.QTE_TRIANGLE, "\uF2EC"},
        {BeatTypes.QTE_SQUARE, "\uF0C8"},
        {BeatTypes.QTE_CROSS, "\uF00D"},
        {BeatTypes.SLAM, "\uE242"},
    };

    public List<Color> BeatColors = new List<Color>();

    /// <summary>
    /// Exclusive end: the first measure after the visible range.
    /// </summary>
    public int EndMeasure { get { return StartMeasure + VisibleMeasures; } }
    /// <summary>
    /// Example: 4 visible measures with a beat width of 20 gives 320 local units.
    /// </summary>
    public float Width { get { return beatSize.x * VisibleMeasures * 4 * 1; } }
    public float Height { get { return beatSize.y; } }
    /// <summary>
    /// Changed by the quantize cycle in Update to 16, 8 or 4, and used for the thin grid line
    /// count.
    /// </summary>
    private int GridSegmentsPerMeasure = 4;

    private BeatmapGrid BeatmapGrid;
    private BeatmapGrid BeatmapGridMeasures;
    private List<BeatmapBackground> backgrounds = new List<BeatmapBackground>();
    private SingleLine playhead;
    private GameObject beatContainer;
    private GameObject textContainer;

    private Beatmap _beatmap;
    /// <summary>
    /// Scrolling clears this, which stops Update from paging the view forward with playback.
    /// </summary>
    private bool _trackingPlayhead = true;

    public Beatmap Beatmap => _beatmap;

    private void Awake()
    {
    }

    /// <summary>
    /// OnEnable draws the beats and Start draws only the static parts. Render does nothing while
    /// the object is inactive in the hierarchy.
    /// </summary>
    void OnEnable()
    {
        Render(renderBeats: true);
    }

    private Material matA;
    private Material matB;
    private Material matABlue;
    private Material matBBlue;

    /// <summary>
    /// The four background materials are created once and shared by every measure background.
    /// RenderBackgrounds resets their colours on each call.
    /// </summary>
    void MakeMaterialsIfNeeded()
    {
        if (matA == null)
        {
            matA = new Material(Shader);
            matB = new Material(Shader);
            matABlue = new Material(Shader);
            matBBlue = new Material(Shader);
        }
    }

    void Start()
    {
        Render(renderBeats: false);
    }

    public void Render(bool renderBeats = false)
    {
        if (!gameObject.activeInHierarchy)
            return;

        RenderBackgrounds();
        RenderGrid();
        RenderPlayhead();
        RenderText();

        if (renderBeats)
            RenderBeats();
    }


    /// <summary>
    /// The playhead object is created once and reused. Update sets its position each frame.
    /// </summary>
    void RenderPlayhead()
    {
        if (playhead == null)
        {
            var line = new GameObject("Playhead");
            line.transform.SetParent(transform);
            line.transform.localPosition = new Vector3(0, 0, 0);
            playhead = line.AddComponent<SingleLine>();
            playhead.Shader = Shader;
            playhead.SetColor(Color.white);
        }

        playhead.transform.localScale = new Vector3(1, beatSize.y, 1);
    }

    void RenderBackgrounds()
    {
        // Destroy runs at the end of the frame, so the old backgrounds stay visible until then.
        foreach (var bg in backgrounds)
            Destroy(bg.gameObject);
        backgrounds.Clear();

        MakeMaterialsIfNeeded();
        matA.color = bgA;
        matB.color = bgB;
        // Measures below 1 use these variants, which add 0.2 to the blue channel.
        matABlue.color = new Color(bgA.r, bgA.g, bgA.b + 0.2f, bgA.a);
        matBBlue.color = new Color(bgB.r, bgB.g, bgB.b + 0.2f, bgB.a);

        for (int i = 0; i < VisibleMeasures; i++)
        {
            int measure = i + StartMeasure;
            var measureBg = new GameObject($"Measure {measure}");
            measureBg.transform.SetParent(transform);
            // z 100 places the backgrounds apart from the lines and beats, which sit at z 0.
            measureBg.transform.localPosition = new Vector3(i * beatSize.x * 4, 0, 100);
            measureBg.transform.localScale = new Vector3(beatSize.x * 4, beatSize.y, 1);
            measureBg.transform.SetSiblingIndex(i);
            var bgMesh = measureBg.AddComponent<BeatmapBackground>();

            // Countin measure is blue-tinted
            if (measure >= 1)
                bgMesh.MeshRenderer.sharedMaterial = (measure % 2 == 0) ? matA : matB;
            else
                bgMesh.MeshRenderer.sharedMaterial = (measure % 2 == 0) ? matABlue : matBBlue;

            backgrounds.Add(bgMesh);
        }

    }

    void RenderGrid()
    {
        // Makes a child object with a BeatmapGrid component that shares this renderer's shader.
        var createGridGameObject = new System.Func<string, BeatmapGrid>((name) =>
        {
            var singleLine = new GameObject(name);
            singleLine.transform.SetParent(transform);
            singleLine.transform.localPosition = new Vector3(0, 0, 0);
            var beatmapGrid = singleLine.AddComponent<BeatmapGrid>();
            beatmapGrid.Shader = Shader;
            return beatmapGrid;
        });

        // Both grids are created only on the first call. The measure grid is opaque black, and the
        // finer grid uses linesColor.
        if (BeatmapGrid == null)
        {
            BeatmapGrid = createGridGameObject("Grid Lines");
            BeatmapGridMeasures = createGridGameObject("Grid Lines (Measures)");
            BeatmapGridMeasures.SetColor(new Color(0f, 0f, 0f, 1));
        }

        var lineScale = new Vector3(VisibleMeasures * beatSize.x * 4, beatSize.y, 1);
        BeatmapGrid.transform.localScale = BeatmapGridMeasures.transform.localScale = lineScale;
        BeatmapGrid.SetColor(linesColor);

        // One more line than segments, so both edges get a line: 4 measures × 4 segments gives 17
        // thin lines and 5 measure lines.
        BeatmapGrid.LineCount = VisibleMeasures * GridSegmentsPerMeasure + 1;
        BeatmapGridMeasures.LineCount = VisibleMeasures + 1;
    }

    void RenderText()
    {
        // The header container is destroyed and rebuilt on each call, so headers follow the
        // current StartMeasure.
        if (textContainer != null)
            Destroy(textContainer);

        textContainer = new GameObject("Headers");
        textContainer.transform.SetParent(transform);
        textContainer.transform.localPosition = new Vector3(2.33f, 1f, 0);
        textContainer.transform.localScale = new Vector3(1, 1, 1);

        for (int i = 0; i < VisibleMeasures; i++)
        {
            int measure = i + StartMeasure;
            // Of the measures below 1, only the first visible column gets a header, so several
            // setup measures share one "Setup" label.
            if (measure < 1 && measure != StartMeasure)
                continue;

            var headerObj = Instantiate(HeaderPrefab, textContainer.transform);
            headerObj.name = $"Header {measure}";
            headerObj.transform.localPosition = new Vector3(i * beatSize.x * 4, 0, 0);
            headerObj.transform.SetSiblingIndex(i);
            var text = headerObj.GetComponent<TMPro.TextMeshPro>();
            text.text = (measure >= 1) ? $"{measure}" : "Setup";
        }
    }

    /// <summary>
    /// Rebuilds every beat object from scratch and refills RenderedBeats, and row assignment
    /// depends on the order of the beats in the list.
    /// </summary>
    void RenderBeats()
    {
        if (beatContainer != null)
            Destroy(beatContainer);

        if (_beatmap == null)
            return;

        RenderedBeats.Clear();

        beatContainer = new GameObject("Beats");
        beatContainer.transform.SetParent(transform);
        beatContainer.transform.localPosition = new Vector3(0, 0, 0);
        beatContainer.transform.localScale = new Vector3(1, 1, 1);

        // Zero-based sixteenth count at the start of EndMeasure. For example, StartMeasure 1 with
        // 4 visible measures gives 64. Because the filter uses >, a beat at exactly 5.1.1 is still
        // drawn on the right edge.
        int endTotalSixteenths = ((EndMeasure - 1) * 16);

        foreach (var beat in _beatmap.Beats)
        {
            if (beat.BeatTiming.measure < StartMeasure || beat.BeatTiming.TotalSixteenths > endTotalSixteenths)
                continue;

            // Music video mode shows only mv_view and mv_spine beats, and the other mode shows
            // only the rest.
            bool isMV = beat.BeatType == BeatTypes.MV_VIEW || beat.BeatType == BeatTypes.MV_SPINE;
            if (MusicVideoMode && !isMV)
                continue;
            else if (!MusicVideoMode && isMV)
                continue;

            var line = new GameObject($"Beat {beat.BeatType}");
            line.transform.SetParent(beatContainer.transform);

            var lineMeshObj = new GameObject("Line");
            lineMeshObj.transform.SetParent(line.transform);

            // If a view beat, always the last row
            // Otherwise, find the first avialable row
            int row;
            if (beat.BeatType == BeatTypes.MV_VIEW)
                row = Rows - 1;
            else if (beat.EditorRow != -1)
                row = beat.EditorRow;
            else
            {
                // A new beat takes the first row from 1 upward that has no beat at the same timing
                // string. If rows 1 to Rows-1 are all taken, the beat is logged and not drawn.
                row = 1;
                for (row = 1; row < Rows; row++)
                    if (!RenderedBeats.ContainsKey($"{row}_{beat.BeatTiming}"))
                        break;
                if (row >= Rows)
                {
                    Debug.LogError($"Too many beats at {beat.BeatTiming}");
                    continue;
                }
            }
            // The row is stored on the beat, so later rebuilds and timing changes keep it in the
            // same row. View beats are still forced to the last row.
            beat.EditorRow = row;

            Color color;
            // Unselected beats are grey unless they are view or animate beats whose ViewID matches
            // a MusicVideo entry, which gives them that entry's icon colour. The selected beat is
            // orange, at half alpha while it is being dragged.
            if (beat != Selected)
            {
                color = Color.gray;
                string viewID = null;
                if (beat is BeatmapViewBeat viewBeat)
                    viewID = viewBeat.ViewID;
                else if (beat is BeatmapAnimateBeat animBeat)
                    viewID = animBeat.ViewID;
                if (viewID != null)
                {
                    var viewWithSpine = MusicVideo.ViewsWithSpines.FirstOrDefault(v => v.View.ViewID == viewID);
                    if (viewWithSpine != null)
                        color = viewWithSpine.IconColor;
                }
            }
            else
            {
                if (_dragging)
                    color = new Color(1, .4f, 0, 0.5f);
                else
                    color = new Color(1, .4f, 0, 1);
            }

            // Example: a height of 80 with 5 rows gives rows 16 units tall, and row 4 sits at y
            // 64.
            float lineVerticalHeight = beatSize.y / (Rows);
            lineMeshObj.transform.localScale = new Vector3(1, lineVerticalHeight, 1);

            float y = row * beatSize.y / (Rows);
            // Beats elapsed times the beat width, minus the width of the measures before
            // StartMeasure. Example: 3.2.1 is 36 sixteenths, or 9 beats, giving 180 with width 20.
            // StartMeasure 3 subtracts 160, leaving 20.
            float x = (beat.BeatTiming.TotalSixteenths / 4f) * beatSize.x;
            x -= (StartMeasure - 1) * beatSize.x * 4;
            line.transform.localPosition = new Vector3(x, y, 0);

            var singleLine = lineMeshObj.AddComponent<SingleLine>();
            singleLine.Shader = Shader;
            singleLine.SetColor(color);

            var iconObj = Instantiate(IconPrefab, line.transform);
            iconObj.name = "Icon";
            iconObj.transform.localPosition = new Vector3(0, 0, 0);
            iconObj.GetComponent<RectTransform>().sizeDelta = new Vector2(0, lineVerticalHeight);
            var tmp = iconObj.GetComponent<TMPro.TextMeshPro>();
            tmp.text = BeatTypeIcons[beat.BeatType];
            // The icon is drawn halfway between the line colour and white.
            var iconColor = Color.Lerp(color, Color.white, 0.5f);
            tmp.color = iconColor;

            // Registered after placement, so later beats at the same timing see this row as taken.
            RenderedBeats[$"{row}_{beat.BeatTiming}"] = beat;
        }

        // Checks the recorder's beatmap, not _beatmap, and drops the selection without another
        // rebuild when the beat is gone.
        if (Selected != null)
        {
            if (!BeatmapRecorder.Beatmap.Beats.Contains(Selected))
                Deselect(rerender: false);
        }

    }

    /// <summary>
    /// Replaces the drawn beatmap and rebuilds only the beats.
    /// </summary>
    public void RenderBeatmap(Beatmap beatmap)
    {
        _beatmap = beatmap;
        RenderBeats();
    }

    /// <summary>
    /// Measured in screen pixels against Input.mousePosition. A start position of (-1,-1,-1) means
    /// no drag is pending.
    /// </summary>
    public float DragThreshold = 10f;
    private Vector3 _startDragPosition = new(-1, -1, -1);
    private bool _dragging = false;

    void MouseInteractions()
    {
        if (BeatmapRecorder == null)
            return;

        DragUpdate();

        // rmb holds a press of mouse button 0, and lmb holds a press of button 1 only when button
        // 0 was not pressed. rmb selects or adds, and lmb removes.
        bool rmb = Input.GetMouseButtonDown(0);
        bool lmb = !rmb && Input.GetMouseButtonDown(1);
        int scroll = 0;
        if (rmb || lmb)
        {
            Vector2 localMousePosition = MouseToLocalPosition();
            // A click inside Width × Height hits the beat area. A click in the 30-unit strip just
            // above it seeks.
            bool inBounds = localMousePosition.x > 0 && localMousePosition.x < Width;
            bool beatmap = inBounds && localMousePosition.y > 0 && localMousePosition.y < Height;
            bool track = !beatmap && inBounds && localMousePosition.y >= Height && localMousePosition.y < Height + 30f;

            if (beatmap || track)
            {
                BeatTiming beatTiming = BeatTimingAtPosition(localMousePosition, QuantizeSetting.Quantize);
                if (track)
                {
                    // Seek playhead
                    if (beatTiming.TotalSixteenths < 0)
                        beatTiming.Reset();
                    Debug.Log("Seek to " + beatTiming);
                    OnPlayFrom?.Invoke(beatTiming);
                }
                else
                {
                    // Select beat
                    int row = (int)(localMousePosition.y / (Height / Rows));
                    if (RenderedBeats.TryGetValue($"{row}_{beatTiming}", out var beat))
                    {
                        Debug.Log($"{row}_{beatTiming} exists");
                        if (rmb)
                            Select(beat);
                        else if (lmb)
                            BeatmapRecorder.RecordRemove(beat);
                    }
                    else if (MusicVideoMode)
                    {
                        if (rmb)
                        {
                            // Add beat if empty, based on vertical position we clicked
                            string beatType;
                            if (row == Rows-1)
                                beatType = "mv_view";
                            else
                                beatType = "mv_spine";
                            var newBeat = BeatmapRecorder.RecordAdd(beatTiming, beatType, QuantizeSetting.Quantize);
                            if (newBeat != null)
                            {
                                newBeat.EditorRow = row;
                                Select(newBeat);
                            }
                        }
                    }

                    // Any press on the beat area while a beat is selected arms a possible drag,
                    // even if the click hit no beat.
                    if (Selected != null)
                        this._startDragPosition = Input.mousePosition;

                }
            }
        }


        // Only the sign is used, so one event moves by ScrollByMeasures. Scrolling up goes earlier
        // and stops at 1 - VisibleMeasures. Scrolling down has no limit.
        if (Input.GetAxis("Mouse ScrollWheel") != 0)
            scroll = (int)Mathf.Sign(Input.GetAxis("Mouse ScrollWheel"));

        if (scroll != 0)
        {
            int oldStartMeasure = StartMeasure;
            if (scroll > 0)
            {
                StartMeasure = Math.Max(1 - VisibleMeasures, StartMeasure - ScrollByMeasures);
            }
            else if (scroll < 0)
            {
                StartMeasure += ScrollByMeasures;
            }
            if (oldStartMeasure != StartMeasure)
            {
                _trackingPlayhead = false;
                Render(renderBeats: true);
            }
        }
    }

    public Action<BeatTiming> OnPlayFrom;
    public Action OnSelect;
    public Action OnDeselect;
    public QuantizeSetting QuantizeSetting = new();
    public bool MusicVideoMode = true;

    /// <summary>
    /// Raises OnSelect on every call, even when the same beat is selected again, and rebuilds the
    /// beats so the highlight colour updates.
    /// </summary>
    private void Select(BeatmapBeat beat, bool rerender = true)
    {
        Selected = beat;
        if (rerender)
            RenderBeats();
        OnSelect?.Invoke();
    }
    /// <summary>
    /// Does nothing when no beat is selected, so OnDeselect fires only on a real change.
    /// </summary>
    private void Deselect(bool rerender = true)
    {
        if (Selected != null)
        {
            Selected = null;
            if (rerender)
                RenderBeats();
            OnDeselect?.Invoke();
        }
    }

    void Update()
    {
        bool rerender = false;
        var endTime = AudioClock.GetQuantizedTime(EndMeasure, 1, 1, false);
        var currentTime = AudioClock.LooseTimer();
        // Loops so that a large jump in the clock, such as a seek, skips several pages at once.
        // Each page adds VisibleMeasures measure lengths to endTime.
        while (_trackingPlayhead && currentTime > endTime)
        {
            rerender = true;
            StartMeasure += VisibleMeasures;
            endTime += VisibleMeasures * AudioClock.MeasureLength;
        }

        if (rerender)
        {
            RenderBeats();
            RenderText();
        }

        // Render playhead
        double startTime = AudioClock.StartTime + (StartMeasure - 1) * AudioClock.MeasureLength;
        if (currentTime >= startTime && currentTime <= endTime)
        {
            float inTimeRange = Mathf.InverseLerp((float)startTime, (float)endTime, (float)currentTime);
            playhead.transform.localPosition = new Vector3(inTimeRange * Width, 0, 0);
        }
        else
        {
            playhead.transform.localPosition = new Vector3(0, -10000, 0);
        }

        // The slash key switches which beat family is shown, then rebuilds the beats.
        if (Input.GetKeyDown(KeyCode.Slash))
        {
            MusicVideoMode = !MusicVideoMode;
            Debug.Log("MusicVideoMode: " + MusicVideoMode);
            // switchout mode
            RenderBeats();
        }

        // Runs after paging, so clicks map to the updated StartMeasure.
        MouseInteractions();

        // The middle mouse button moves to the next quantize setting. The grid density and label
        // then follow it, and Render redraws the grid without rebuilding the beats.
        if (Input.GetMouseButtonDown(2))
        {
            QuantizeSetting.Next();
            switch (QuantizeSetting.Quantize)
            {
                case Quantize.NextSixteenth:
                case Quantize.ClosestSixteenth:
                    GridSegmentsPerMeasure = 16;
                    AudioTools.QuantizeText.SetText("1/16");
                    break;
                case Quantize.NextBeat:
                case Quantize.ClosestBeat:
                    GridSegmentsPerMeasure = 8;
                    AudioTools.QuantizeText.SetText("1/4");
                    break;
                case Quantize.NextMeasure:
                case Quantize.ClosestMeasure:
                    GridSegmentsPerMeasure = 4;
                    AudioTools.QuantizeText.SetText("1/1");
                    break;
            }
            Render();
        }

        if (Selected != null)
        {
            // Delete removes the beat through the recorder and deselects it. The return skips the
            // remaining key checks for this frame.
            if (Input.GetKeyDown(KeyCode.Delete))
            {
                BeatmapRecorder.RecordRemove(Selected);
                Deselect(rerender: true);
                return;
            }
            else if (Input.GetKeyDown(KeyCode.RightShift) || Input.GetKeyDown(KeyCode.LeftShift))
            {

            }
            else if (Input.GetKeyDown(KeyCode.LeftBracket))
            {
                // The brackets change the selected BeatTiming in place by one unit of the current
                // quantize, then rebuild the beats.
                ShiftBeatTiming(Selected.BeatTiming, -1, QuantizeSetting.Quantize);
                RenderBeats();
            }
            else if (Input.GetKeyDown(KeyCode.RightBracket))
            {
                ShiftBeatTiming(Selected.BeatTiming, 1, QuantizeSetting.Quantize);
                RenderBeats();
            }
        }
    }

    /// <summary>
    /// Drag flow: a press arms a drag, and moving past DragThreshold while button 0 is held starts
    /// it and redraws the beat translucent. On release, the pointer is clamped to the timeline and
    /// the selected beat gets the quantized timing if it differs. Releasing before the threshold
    /// disarms the drag. The beat keeps its row.
    /// </summary>
    private void DragUpdate()
    {
        bool holdingDown = Input.GetMouseButton(0);
        if (_dragging)
        {
            if (!holdingDown)
            {
                _dragging = false;
                _startDragPosition.Set(-1, -1, -1);
                var localMousePosition = MouseToLocalPosition();
                localMousePosition.x = Mathf.Clamp(localMousePosition.x, 0, Width);
                localMousePosition.y = Mathf.Clamp(localMousePosition.y, 0, Height);
                var beatTiming = BeatTimingAtPosition(localMousePosition, QuantizeSetting.Quantize);
                // The timing is null only for an unhandled quantize value.
                if (beatTiming != null && !beatTiming.Equals(Selected.BeatTiming))
                {
                    Selected.BeatTiming = beatTiming;
                    RenderBeats();
                }
            }
        }
        else if (_startDragPosition.x > -1f)
        {
            if (holdingDown)
            {
                if (Vector3.Distance(Input.mousePosition, _startDragPosition) > DragThreshold)
                {
                    _dragging = true;
                    RenderBeats();
                }
            }
            else
            {
                _startDragPosition.Set(-1, -1, -1);
            }
        }
    }

    /* 
     * Quantize
     * 
     * nextSixteenth
     *      move selected by one sixteenth
     * nextBeat
     *      move selected by one beat
     * closestSixteenth
     *      move selected by one sixteenth 
     *          (cursor doesn't matter)
     * closestBeat
     *      move selected by one beat 
     *          (cursor doesn't matter)
     */
    public static void ShiftBeatTiming(BeatTiming timing, int n, Quantize quantize)
    {
        switch (quantize)
        {
            case Quantize.NextSixteenth:
            case Quantize.ClosestSixteenth:
                timing.sixteenth += n;
                break;
            case Quantize.NextBeat:
            case Quantize.ClosestBeat:
                timing.beat += n;
                break;
            case Quantize.NextMeasure:
            case Quantize.ClosestMeasure:
                timing.measure += n;
                break;
        }
        timing.Normalize();
    }

    public Vector2 MouseToLocalPosition()
    {
        var mouse = Input.mousePosition;
        var worldPoint = Cam.ScreenToWorldPoint(mouse);
        return transform.InverseTransformPoint(worldPoint);
    }

    /// <summary>
    /// Turns local x into a one-based sixteenth offset from StartMeasure, and the constructor's
    /// Normalize carries it into measure and beat. Example: ClosestBeat with width 20 and x 47
    /// gives round(2.35) = 2 beats, so 1 + 8 = 9 sixteenths, which gives StartMeasure.3.1. The Next
    /// variants round up instead.
    /// </summary>
    public BeatTiming BeatTimingAtPosition(Vector2 localPosition, Quantize quantize)
    {
        float multiplier;
        int totalSixteenths;

        switch (quantize)
        {
            case Quantize.ClosestSixteenth:
                multiplier = beatSize.x / 4;
                totalSixteenths = 1 + Mathf.RoundToInt(localPosition.x / multiplier);
                break;

            case Quantize.ClosestBeat:
                multiplier = beatSize.x;
                totalSixteenths = 1 + Mathf.RoundToInt(localPosition.x / multiplier) * 4;
                break;

            case Quantize.ClosestMeasure:
                multiplier = beatSize.x * 4;
                totalSixteenths = 1 + Mathf.RoundToInt(localPosition.x / multiplier) * 16;
                break;

            case Quantize.NextSixteenth:
                multiplier = beatSize.x / 4;
                totalSixteenths = 1 + Mathf.CeilToInt(localPosition.x / multiplier);
                break;

            case Quantize.NextBeat:
                multiplier = beatSize.x;
                totalSixteenths = 1 + Mathf.CeilToInt(localPosition.x / multiplier) * 4;
                break;
            case Quantize.NextMeasure:
                multiplier = beatSize.x * 4;
                totalSixteenths = 1 + Mathf.CeilToInt(localPosition.x / multiplier) * 16;
                break;

            default:
                Debug.LogError("Unhandled quantize type: " + QuantizeSetting.Quantize);
                return null;
        }

        return new BeatTiming(StartMeasure, 1, totalSixteenths, normalize: true);
    }
}
