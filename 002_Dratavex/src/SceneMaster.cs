/*
 * Scene-wide reference holder whose static Instance returns the stored SceneMaster, searching the
 * scene when none is stored, and which exposes icon, view, fader, blur and dialogue references.
 */
using UnityEngine;

public class SceneMaster : MonoBehaviour
{
    private static SceneMaster instance;
    public static SceneMaster Instance
    {
        get
        {
            if (instance == null)
            {
                // The search runs only while nothing is cached; if the scene has no SceneMaster,
                // null is returned and the search repeats next time.
                instance = FindObjectOfType<SceneMaster>();
            }
            return instance;
        }
        set
        {
            instance = value;
        }
    }

    public GameObject AffinityIcon;
    public GameObject FlashbackIcon;
    public GameObject PhotoIcon;
    public ViewController ViewController;
    public WholeShotBlurAndDarkenPseudograb pauseBackgroundFader;
    public CanvasGroup DialogueCanvasGroup;
    public WholeSceneAnimeBlur sceneWideDefaultAnimeBlur;
    public View[] possibleNextSceneEstablishingShots;
}
