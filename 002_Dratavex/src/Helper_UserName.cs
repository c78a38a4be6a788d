/*
 * Shows a username in this object's TextMeshPro text. On Start it copies the Ink story's forumName
 * variable if it is set, then observes StrifeUsername and rewrites the text whenever Ink changes
 * that variable.
 */
using TMPro;
using Ink.Runtime;
using UnityEngine;


public class Helper_UserName : MonoBehaviour
{
    string username;

    private void Start()
    {                
        InkMaster ink = InkMaster.ActiveInstance;

        username = ink.InkStory.variablesState["forumName"] as string;
        // Null, empty and "none" all count as unset and leave the text untouched.
        if (username != null && username != "none" && username != "")
        {
            ChangeUsername(username);
        }
        
        ink.InkStory.ObserveVariable("StrifeUsername", (string varName, object newValue) => {
                UsernameUpdated(newValue);
        });        
    }

    void Update()
    {
        
    }

    public void UsernameUpdated(object value)
    {
        Debug.Log("should update forumname");
        ChangeUsername(value as string);
    }

    public void ChangeUsername(string value)
    {
        GetComponent<TextMeshProUGUI>().text = value;
    }
}
