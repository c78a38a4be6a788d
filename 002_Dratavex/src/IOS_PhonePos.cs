/*
 * Puts this RectTransform at a fixed anchored offset and sizes its 2D collider to match, in edit
 * mode too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class IOS_PhonePos : MonoBehaviour
{
    void Start()
    {
        this.GetComponent<RectTransform>().anchoredPosition = new Vector2(15, -85);
        this.GetComponent<BoxCollider2D>().size = GetComponent<RectTransform>().sizeDelta;
    }
}
