/*
 * Shows one of two sprites on this object's Image according to the Autoplay setting, which is read
 * only once, when Start runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class Scr_AutoplayIcon : MonoBehaviour
{
    public Sprite autoplayOnIcon;
    public Sprite autoplayOffIcon;
    private Image image;
    void Start()
    {
        image = GetComponent<Image>();
        ToggleIcon();
    }
    void OnDestroy()
    {
    }
    /// <summary>
    /// Needs image to be fetched first.
    /// </summary>
    private void ToggleIcon()
    {
        if (Mgr_Settings.Autoplay)
        {
        image.sprite = autoplayOnIcon;
        }
        else
        {
            image.sprite = autoplayOffIcon;
        }
    }
}
