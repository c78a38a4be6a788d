/*
 * On start, caches its RectTransform, its Image and that image's starting colour; the per-frame
 * update is empty.
 */
using UnityEngine;
using UnityEngine.UI;

public class SmoothFX : MonoBehaviour
{
    private RectTransform rt;
    private Image img;
    private Color startCol;
    float fadeInSpeed;
    float fadeOutSpeed;


    void Start()
    {
        rt = GetComponent<RectTransform>();
        img = GetComponent<Image>();
        startCol = img.color;
    }

    void Update()
    {
    }
}
