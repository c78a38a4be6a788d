/*
 * Holds public handlers for UI buttons, which either load scenes directly or hand off to the
 * level-flow and settings managers. They also decide where leaving settings goes and whether Start
 * resumes a save or begins a new game.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class Helper_SceneLoadButtons : MonoBehaviour
{
    public void Splash()
    {
        SceneManager.LoadScene("Splash");
    }

    public void SandBox()
    {
        SceneManager.LoadScene("SANDBOX");
    }

    public void Settings()
    {
        SceneManager.LoadScene("Settings");
        // Records whether settings were opened from gameplay, which ReturnFromSettings reads to
        // choose its exit path.
        Mgr_Settings.FromGameplay = Scr_InputMaster.Instance.IsCurrentSceneGameplayScene;
        SceneManager.LoadScene("Settings");
    }

    public void ReturnFromSettings()
    {
        if (Mgr_Settings.FromGameplay)
        {
            Mgr_Settings.Instance.ExitSettingsMenu();
        }

        else
        {
            SceneManager.LoadScene("Splash");
        }

    }

    public void ReturnToTitle() => Mgr_LevelFlow.Instance.ReturnToTitle();

    

    public void QuitApplication()
    {
        Application.Quit();
    }

    public void NewGame() => Mgr_LevelFlow.Instance.NewGame();

    public void StartGame()
    {
        // A missing save or an empty saved scene name falls back to starting a new game.
        if (Mgr_Saves.saveData == null || string.IsNullOrEmpty(Mgr_Saves.saveData.sceneName))
        {
            NewGame();
            return;
        }


        Mgr_LevelFlow.Instance.LoadScene(Mgr_Saves.saveData.sceneName);
    }
}
