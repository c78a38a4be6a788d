/*
 * Debug jump to a scene: the GameObject's name is the scene name, and game-data saves are wiped
 * first.
 */
using UnityEngine;

public class Helper_JumpTo : MonoBehaviour
{
    public void JumpTo() {
        
        string buttonName = gameObject.name;

        JumpTo(buttonName);
    }

    public void JumpTo(string sceneName) {

        Mgr_Saves.WipeGameDataSaves();

        Mgr_LevelFlow.Instance.LoadScene(sceneName);
    }
}
