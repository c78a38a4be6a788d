/*
 * Draws a line that grows from one ring toward another. Start places the object on the from ring,
 * rotates it to face the to ring and measures the gap between the ring edges once. Update then
 * widens the line as frac climbs from 0 to 1 over ConnectDuration seconds of game time.
 */
using UnityEngine;
using UnityEngine.UI;

[ExecuteInEditMode]
public class ConstellationConnection : MonoBehaviour
{
    public RingQTE from;
    public RingQTE to;
    private float _startTime = -1f;
    public  float ConnectDuration;

    [Header("Scene references")]
    public Image Line;

    public float Stroke = 10;
    public const float QTERadius = 200;
    
    [SerializeField]
    RectTransform _rt;
    [SerializeField]
    RectTransform _lineRt;
    private bool _initialized = false;
    private float _fullWidth = 0;
    public float frac = 0;

    void Awake()
    {
        if (_rt == null) _rt = GetComponent<RectTransform>();
        if (_lineRt == null) _lineRt = Line.GetComponent<RectTransform>();

    }
    
    void Start()
    {
        _startTime = Time.time;
        Position();
        _initialized = true;
    }

    void Position()
    {
        Vector2 p0 = from.GetComponent<RectTransform>().anchoredPosition;
        Vector2 p1 = to.GetComponent<RectTransform>().anchoredPosition;

        _rt.anchoredPosition = p0;
        _rt.rotation = Quaternion.Euler(0f, 0f, Vector2.SignedAngle(Vector2.right, p1 - p0));
        float distance = (p1 - p0).magnitude;
        // Subtracting both radii leaves only the space between ring edges: rings 1000 apart give
        // 600, and rings closer than 400 give 0.
        _fullWidth = Mathf.Max(0, distance - 2 * QTERadius);
        _lineRt.sizeDelta = new Vector2(_fullWidth * frac, Stroke);
    }

    void Update()
    {
        if (!_initialized) return;
        frac = Mathf.Clamp01((Time.time - _startTime) / (ConnectDuration));
        _lineRt.sizeDelta = new Vector2(_fullWidth * frac, Stroke);
    }
}
