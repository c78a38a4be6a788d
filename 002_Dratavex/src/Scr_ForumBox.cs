    /*
     * Shows one forum post's text in a TextMeshPro box and sets the box's height to fit it.
     * PushDialogue caches the active InkMaster on its first call and hands the text on to
     * ShowSpeech.
     */
    using static Helper_Ink;
    using Ink.Runtime;
    using UnityEngine;
    using UnityEngine.UI;
    using TMPro;

    
    public class Scr_ForumBox : MonoBehaviour
    {

        InkMaster inkMaster;
        public TextMeshProUGUI textBox;
        float textHeight;
    // Start is called before the first frame update
    public void Start()
        {
            
        }

        public void OnAppear()
        {
            
        }

        public void PushDialogue(string speak, SpeechEffect sEffect, bool newBubble)
        {
            if (inkMaster == null)
            {
                inkMaster = InkMaster.ActiveInstance;
            }

            ShowSpeech(speak, newBubble);
        }
    
        private void ShowSpeech(string speak, bool newSpk)
        {
            // Falls back to the first TextMeshPro found in the children when none is assigned.
            if (textBox == null)
            {
                textBox = GetComponentInChildren<TextMeshProUGUI>();
            }

            textBox.text = speak.Trim();
            
            textBox.enableWordWrapping = true;

            // Preferred height is read after wrapping is enabled, so it reflects the wrapped
            // lines.
            textHeight = textBox.preferredHeight;
            Debug.Log("preferred height = " + textHeight);
            // Width is kept; only the height changes.
            textBox.GetComponent<RectTransform>().sizeDelta =
                new Vector2(textBox.GetComponent<RectTransform>().sizeDelta.x, textHeight);
        }
    }
