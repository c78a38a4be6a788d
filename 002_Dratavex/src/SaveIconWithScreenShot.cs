using Dratavex;
using UnityEngine;
using Sony.PS4.SaveData.Mounting;

public class SaveIconWithScreenShot : MonoBehaviour
{
    bool doScreenshot = false;
    MountPoint currentMP = null;
    public void DoScreenShot(MountPoint mp) {
        
        currentMP = mp;
        if (mp != null) {
            doScreenshot = true;
        }

    }


    void LateUpdate ()
    {
    }


    public void SaveIcon(MountPoint mp, byte[] pngBytes) {
#if UNITY_PS4
        Scr_SaveDataManager.Instance.SaveIcon(mp, pngBytes);
        doScreenshot = false;
        currentMP = null;
#endif
    }

}
