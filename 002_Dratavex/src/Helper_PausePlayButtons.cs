/*
 * Parameterless wrappers for UI button events: exit or open the phone, or start a new game.
 */
using UnityEngine;

public class Helper_PausePlayButtons : MonoBehaviour
{
    public void ExitPhone() {
        UIUtil.ExitPhone(false);
    }

    public void OpenPhone() {
        UIUtil.OpenPhone();
    }

    public void NewGame() {
        Mgr_LevelFlow.Instance.NewGame();
    }
}
