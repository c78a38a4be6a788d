/*
 * Holds the loading-screen scene name and a reference to its establishing-shot image.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScreen : MonoBehaviour
{
    public static string loadingScreenSceneName = "loadingscreenholder";


    public RawImage establishingShotImage;
}
