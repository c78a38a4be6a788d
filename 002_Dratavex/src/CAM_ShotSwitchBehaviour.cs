/*
 * Clip data for a shot switch: a view, a shot id and sway multipliers. It also holds a lookup that
 * turns a shot id string into a View from the scene's view list.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

[Serializable]
[NotKeyable]
public class CAM_ShotSwitchBehaviour : PlayableBehaviour
{
    public View View;

    public string shotId;

    public float swayDistanceMultiplier = 1;
    public float swaySpeedMultiplier = 1;

    public override void OnPlayableCreate(Playable playable)
    {
        
    }

    /// <summary>
    /// Stores the raw id, then trims it to its leading number and parses it. For example, "12_b"
    /// becomes 12. Under Views2 the first view whose ID equals the number is returned; under Views1
    /// it is the first view whose AssociatedShots contain it. Returns null when parsing fails or
    /// nothing matches.
    /// </summary>
    public View MatchView(string id)
    {
        shotId = id;
        if (id.Contains("_"))
        {
            string[] idArr = id.Split('_');
            id = idArr[0];
        }
        // A single slash is not cut. Only an id containing "//" is split, keeping the text before
        // its first '/'.
        if (id.Contains("//"))
        {
            string[] idArr = id.Split('/');
            id = idArr[0];
        }
        int idInt = -1;
        if (!Int32.TryParse(id, out idInt))
        {
            Debug.Log("tryparseint failed on " + id);
            return null;
        }
        foreach (GameObject cam in SceneMaster.Instance.ViewController.ViewGobs)
        {
            View viewScript = cam.GetComponent<View>();
            if (ViewController.InkVersion == ViewController.InkVersions.Views2)
            {
                if (viewScript.ID != idInt)
                {
                    continue;
                }

                return viewScript;
            }
            else if (ViewController.InkVersion == ViewController.InkVersions.Views1)
            {
                if (viewScript.AssociatedShots.Contains(idInt))
                {
                    return viewScript;
                }
            }
        }

        Debug.Log("no view match found" + id);
        return null;
    }
}
