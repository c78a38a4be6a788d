using UnityEngine;
using UnityEngine.UI;

public class CutScene_CamController : MonoBehaviour
{
    public Canvas canvas;

    public Camera StandaloneCam;
    public Camera IOSCam;

    public AspectRatioFitter AspectRatioFitter;

    // Use this for initialization
    void Start()
    {
        // Always starts on the standalone camera with a world-space canvas.
        StandaloneCam.gameObject.SetActive(true);
        IOSCam.gameObject.SetActive(false);
        canvas.renderMode = RenderMode.WorldSpace;
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
