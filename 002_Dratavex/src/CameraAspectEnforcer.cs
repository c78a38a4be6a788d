using UnityEngine;

/// <summary>
/// Keeps the horizontal view of a 16:9 camera on screens that are wider than 16:9 by narrowing the
/// vertical field of view.
/// </summary>
public class CameraAspectEnforcer : MonoBehaviour
{
    public Camera myCam;
    public const float goalAspect = 16f / 9f;
    public const float goalFov = 60;


    // Use this for initialization
    public void Start () {
        if (gameObject.GetComponent<Camera>() != null)
        {
            // myCam keeps its inspector value when there is no Camera on this object.
            myCam = gameObject.GetComponent<Camera>();
        }
    }
     
    public void Update() {
         //set the desired aspect ratio (the values in this example are
         // hard-coded for 16:9, but you could make them into public
         // variables instead so you can set them at design time)
         float targetaspect = 16.0f / 9.0f;
     
         // determine the game window's current aspect ratio
         float windowaspect = (float)Screen.width / (float)Screen.height;

        if (windowaspect >= targetaspect)
        {
            // For example, on a 21:9 window (about 2.33) the 60 degree vertical FOV becomes
            // roughly 47 degrees; narrower windows keep whatever FOV the camera already had.
            myCam.fieldOfView = 2f * Mathf.Atan(Mathf.Tan((goalFov / 2f) * Mathf.Deg2Rad) * goalAspect / windowaspect) * Mathf.Rad2Deg;
        }
    }
}
