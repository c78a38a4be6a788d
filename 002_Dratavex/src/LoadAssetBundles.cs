/*
 * On start, loads the asset bundle at the file path in bundleUrl, keeps it, and logs whether
 * loading worked.
 */
using UnityEngine;

public class LoadAssetBundles : MonoBehaviour
{
    public string bundleUrl;
    private AssetBundle loadedBundle;

    void Start()
    {
        LoadAssetBundle(bundleUrl);
    }

    private void LoadAssetBundle(string path)
    {
        loadedBundle = AssetBundle.LoadFromFile(path);
        Debug.Log(loadedBundle == null ? " failed to load" : " succesfully loaded");
    }
}
