using UnityEngine;

/// <summary>
/// Renders the camera by hand at fps frames per second instead of on every frame.
/// </summary>
[RequireComponent(typeof(Camera))]
public class ManualCameraRenderer : MonoBehaviour {
    public int fps = 24;
    private float elapsed = 0.0f;

    private Camera cam;

    void Start() {
        cam = GetComponent<Camera>();
        // Disabled so Unity does not render it automatically. Only explicit Render() calls draw
        // it.
        cam.enabled = false;
    }
    // Update is called once per frame
    void Update() {
        elapsed += Time.deltaTime;
        // At fps 24 a frame is drawn once elapsed passes about 0.0417 s. Resetting to zero
        // discards the overshoot.
        if (elapsed > 1f / fps) {
            elapsed = 0.0f;
            cam.Render();
            Debug.Log("render");
            Destroy(RTImage(GetComponent<Camera>()));
        }
    }

    Texture2D RTImage(Camera camera) {
        // The Render Texture in RenderTexture.active is the one
        // that will be read by ReadPixels.
        var currentRT = RenderTexture.active;
        // ReadPixels needs a targetTexture to be set on the camera.
        RenderTexture.active = camera.targetTexture;

        // Render the camera's view.
        camera.Render();

        // Make a new texture and read the active Render Texture into it.
        Texture2D image = new Texture2D(camera.targetTexture.width, camera.targetTexture.height);
        image.ReadPixels(new Rect(0, 0, camera.targetTexture.width, camera.targetTexture.height), 0, 0);
        image.Apply();

        // Replace the original active Render Texture.
        RenderTexture.active = currentRT;
        return image;
    }
}
