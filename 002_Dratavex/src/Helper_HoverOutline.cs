/*
 * Sizes an outline to track a sibling named "Image". It copies the sibling's rotation and scale
 * and grows its size by outlineSize on every side: with outlineSize 4, a 100×40 image gives a
 * 108×48 outline.
 */
using UnityEngine;

public class Helper_HoverOutline : MonoBehaviour
{
    private RectTransform followBox;

    public int outlineSize;

    private bool visible;

    void Start()
    {
        followBox = transform.parent.Find("Image").GetComponent<RectTransform>();
    }

    void OnEnable(){
        visible = true;
    }

    void OnDisable(){
        visible = false;
    }

    // Update is called once per frame
    void Update()
    {
        if (visible){
            // Looks the sibling up again whenever the stored reference is null.
            if (followBox == null){
                followBox = transform.parent.Find("Image").GetComponent<RectTransform>();

                Debug.Log(gameObject.name);
            }
            GetComponent<RectTransform>().rotation = followBox.rotation;
            GetComponent<RectTransform>().localScale = followBox.localScale;
            GetComponent<RectTransform>().sizeDelta = new Vector2(followBox.sizeDelta.x + outlineSize * 2, followBox.sizeDelta.y + outlineSize * 2);
        }
        
    }
}
