/*
 * Each frame sets this rect's width to the capsule's width times its x scale, leaving height
 * alone; e.g. 200 wide at scale 0.5 gives 100.
 */
using UnityEngine;
using TMPro;

public class SettingsButtonPrompt : MonoBehaviour{

    [SerializeField]
    private RectTransform capsuleRect;

    private Vector2 tempVec;
    private RectTransform rectTransform;

    void Start(){
        rectTransform = GetComponent<RectTransform>();
    }

    void Update(){
        tempVec = rectTransform.sizeDelta;
        tempVec.x = capsuleRect.sizeDelta.x * capsuleRect.localScale.x;
        rectTransform.sizeDelta = tempVec;
    }
}
