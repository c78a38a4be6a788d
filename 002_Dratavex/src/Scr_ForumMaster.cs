/*
 * Gives other code the forum panel through one shared instance: Instance searches the scene when
 * nothing is cached, and Awake keeps the first one set.
 */
using Ink.Runtime;
using Dratavex;
using UnityEngine;
using TMPro;

/// <summary>
/// Singleton giving access to the forum panel.
/// </summary>
public class Scr_ForumMaster : MonoBehaviour
{
    private static Scr_ForumMaster instance;
    public GameObject forumPanel;
    
    public static Scr_ForumMaster Instance { get {
        if (instance == null) {
            instance = FindObjectOfType<Scr_ForumMaster>();
        }
        
        return instance;
    } }
    
    private void Awake()
    {
        if (instance == null) {
            instance = this;
        }
    }

   
}
