/*
 * Insets a UI rect from its parent by the configured borders on start and traces the rect's world
 * corners with a LineRenderer, shown when grid lines are enabled in settings.
 */
using UnityEngine;



[ExecuteInEditMode]
public class BoundingLines : MonoBehaviour {

    RectTransform rt;
    LineRenderer lineR;

    [SerializeField]
    public float sideBorder;
    [SerializeField]
    public float topBorder;
    [SerializeField]
    public float bottomBorder;
    Vector2 LB, RT;

    bool awakeSet;

    private void Awake()
    {
       
    }

    private void Start()
    {
        rt = GetComponent<RectTransform>();
        lineR = GetComponent<LineRenderer>();

        SetStandaloneBounds();

    }


    private void Update()
    {
        
    }


    void CalculateLines()
    {
        Vector3[] corners = new Vector3[4];
        rt.GetWorldCorners(corners);

        lineR.SetPositions(corners);
        // Index 4 repeats the first corner to close the outline, so the LineRenderer needs at
        // least five positions.
        lineR.SetPosition(4, corners[0]);

        if (Mgr_Settings.GridLines)
        {
            lineR.enabled = true;
        }
        else if(Application.isPlaying){
            lineR.enabled = false;
        }
    }

    void SetStandaloneBounds()
    {
        //if this is a scaled object, reset its scale to make it match the app canvas properly
        if(GetComponent<RectTransform>().localScale != Vector3.one)
        {
            GetComponent<RectTransform>().localScale = Vector3.one;
        }
        LB = new Vector2(sideBorder, bottomBorder);
        // Offsets are relative to the anchors: side 20, top 10, bottom 30 give offsetMin (20, 30)
        // and offsetMax (-20, -10).
        RT = new Vector2(-sideBorder, -topBorder);

        rt.offsetMin = LB;
        rt.offsetMax = RT;

        awakeSet = true;
        CalculateLines();
    }

}
