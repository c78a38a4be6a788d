/*
 * Button handler that opens the settings menu through the settings manager, passing true.
 */
using UnityEngine;

public class Helper_Settings : MonoBehaviour
{
    public void Ui_PressSettingsButton()
    {
        Mgr_Settings.Instance.EnterSettingsMenu(true);
    }

}
