using UnityEngine;

/// <summary>
/// Plain data holder for one shot as listed for writers.
/// </summary>
public class ShotInfo {

    public string descr; // description chunk that appears in choices during debugger and writing
    public int id;          // pulled from the order that scene cameras show up in hierarchy
    public string type;     // creature, top-down, bg, etc
    public string bg;       // for now, lazily reports all assets found
    public string[] chars;

    public Sprite[] charSprites;
    public Sprite bgSprite;

}
