using System;
using System.Collections.Generic;
using UnityEngine;
using Dratavex;

/// <summary>
/// Data structure for slide data to be parsed from the master CSV file.
/// |   uid    | tag  | key | content | copy | note | art   |
/// |----------|------|-----|---------|------|------|-------|
/// | [3_0_0_] | Prof | it  | Please  | yes  |      |       |
/// | [3_0_0_] |      | to  | meet    |      |      | n/a   |
/// | [3_0_0_] |      | me  | !       |      |      | wave  |
///
/// This data will be treated as a two-level "tree" structure.
/// | Line Row | Line Rows   |
/// |----------|-------------|
/// |  Level0  |    Level1   |
/// |   uid    |  key|line   |
/// |          |     |shot   |
/// </summary>
public class ViewData
{
    public string ID;
    public string descr;
    public int[] shots;

    private string setupBGName;
    public Sprite bgSprite;
    private string[] characters;
    public bool isCKnot;

    string[] seperators = new string[] { "[", "]", "_", "=" };

    /// <summary>
    /// Setup the ViewData from the strings defining the knot ID and shot IDs.
    /// </summary>
    public void Setup(string idString, string shotString,  string bgString, string cknotString)
    {
        // Parsing View UID (Knot Number)
        // e.g. "[3_11_2]" -> ["", "3", "11_2]"] -> ID "3", descr "11_2]"
        string[] splits = idString.Split(seperators, 3, StringSplitOptions.None);
        ID = splits[1];
        descr = splits[2];

        // Expects "name=values"; with no '=' the [1] index throws.
        string viewShotString = shotString.Split('=')[1].Trim();
        // An empty shot list returns early, leaving shots and isCKnot at their defaults (null and
        // false).
        if (viewShotString == "") { return; }

        string[] idShots = viewShotString.Split(',');

        List<int> shotNumberList = new List<int>();

        foreach (string shotString2 in idShots)
        {
            int result = -1;
            // Bad entries are logged and skipped, so shots can be shorter than the comma count.
            if (!Int32.TryParse(shotString2.Trim(), out result)){
                Debug.LogError("Could not parse as int " + shotString2);
            } else {
                shotNumberList.Add(result);
            }
        }

        shots = shotNumberList.ToArray();

        // Substring match, so any text containing "c-knot" counts.
        isCKnot = cknotString.Contains("c-knot");
    }

}
