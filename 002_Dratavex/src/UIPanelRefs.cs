/*
 * Exposes the pause and interstitial panel references through a static accessor, which Awake sets
 * or which a scene search fills if read earlier.
 */
using UnityEngine;

public class UIPanelRefs : MonoBehaviour
{
    public PausePanelCtrl pausePanel;
    public GameObject interstitialPanel;
    private static UIPanelRefs instance;

    public static UIPanelRefs Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<UIPanelRefs>();
            }
            return instance;
        }
    }

    void Awake()
    {
        instance = this;
    }

}
