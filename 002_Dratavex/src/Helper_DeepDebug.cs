/*
 * On each enable, RefreshInfo caches the first TextMeshProUGUI found on this object or its
 * children in text.
 */
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Helper_DeepDebug : MonoBehaviour
{
    TextMeshProUGUI text;
    InkMaster inkMaster;
    string information;

    private void OnEnable()
    {
        RefreshInfo();
    }

    public void RefreshInfo()
    {
        text = GetComponentInChildren<TextMeshProUGUI>();
        StringBuilder stringBuilder = new StringBuilder();
    }
}
