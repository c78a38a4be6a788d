using UnityEngine;

//used with Id for now, to determine whether its a choice or speech box
//might be useful to give box names automatically here
public class BasicDialogueBoxCtrl : MonoBehaviour
{
    public GameObject thisChoices, thisSpeech;

    // Use this for initialization
    void Start()
    {
        // Needs children named "Choices" and "Speech"; a missing child throws here.
        thisChoices = transform.Find("Choices").gameObject;
        thisSpeech = transform.Find("Speech").gameObject;
    }
}
