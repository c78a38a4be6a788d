/*
 * Builds one scene-jump button per path in the SceneNames resource list. The template is
 * relabelled for the first path and cloned under the same parent for each of the rest. All the
 * buttons are then handed to this object's DebugPanel as its left and right navigation lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class Helper_JumpToSceneBox : MonoBehaviour
{
    public GameObject levelJumpButtonTemplate;


    void Start()
    {
        SO_StringList labelList = Resources.Load<SO_StringList>("Data/SceneNames");

        List<Selectable> leftRightButtons = new List<Selectable>();

        leftRightButtons.Add(levelJumpButtonTemplate.GetComponent<Button>());

        if (labelList.list.Count > 0) {
            // Keeps the file name after the last slash and drops ".unity", so "Scenes/Intro.unity"
            // becomes "Intro".
            string ConvertToReadable(string path) {
                return path.Substring(path.LastIndexOf("/") + 1).Replace(".unity", "");
            }

            ConvertToReadable(labelList.list[0]);
            // The readable name goes into both the object name and the label, so a handler that
            // reads gameObject.name, such as Helper_JumpTo.JumpTo(), gets the scene name.
            levelJumpButtonTemplate.name = 
                levelJumpButtonTemplate.GetComponentInChildren<TextMeshProUGUI>().text = 
                ConvertToReadable(labelList.list[0]);
            for (int i = 1; i < labelList.list.Count; i++) {

                GameObject newButton = Instantiate(levelJumpButtonTemplate, levelJumpButtonTemplate.transform.parent);
                newButton.name = 
                    newButton.GetComponentInChildren<TextMeshProUGUI>().text = 
                    ConvertToReadable(labelList.list[i]);

                leftRightButtons.Add(newButton.GetComponent<Button>());
            }
        } else {
            // With an empty list, the template stays the only button and is labelled as a warning.
            levelJumpButtonTemplate.name = 
                levelJumpButtonTemplate.GetComponentInChildren<TextMeshProUGUI>().text = 
                "WHAT?? NO SCENES???";
        }

        var dp = GetComponent<DebugPanel>();

        dp.firstSelectableObj = levelJumpButtonTemplate.GetComponent<Selectable>();
        dp.uiElementsGoingLeft = leftRightButtons.ToArray();
        dp.uiElementsGoingRight = leftRightButtons.ToArray();
    }
}
