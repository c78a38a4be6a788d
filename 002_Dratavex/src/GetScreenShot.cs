/*
 * DoScreenShot clears the stored screenshot bytes and sets a flag that IsWaiting exposes.
 */
using UnityEngine;

public class GetScreenShot : MonoBehaviour
{
    bool doScreenshot = false;

    public byte[] screenShotBytes;

    public bool IsWaiting => doScreenshot;
    
    public void DoScreenShot() {
        screenShotBytes = null;

        doScreenshot = true;
    }

    void LateUpdate ()
    {
    }
}
