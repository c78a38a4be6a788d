using UnityEngine;

public class BasicDialogueBoxResizer : MonoBehaviour {

    RectTransform rectT;
	// Use this for initialization
	void Start () {
        rectT = GetComponent<RectTransform>();
	}
	

	// Update is called once per frame
	void Update () {
		
	}
}
