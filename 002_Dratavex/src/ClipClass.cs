/*
 * Plain data record for one clip: the constructor copies each of its eleven arguments into the
 * matching public field, in order, with no checks, so any validation or defaulting must happen
 * where instances are built.
 */
using UnityEngine;

public class ClipClass
{
    public string knot;
    public string stitch;
    public string state;
    public string content;

    public string speaker;

    public bool advance;
    public bool choice;
    public int voInt;
    public float uidTag;
    public string xTag;
    public bool phoneTag;

    public ClipClass(string iknot, string istitch, string istate, string icontent, string ispeaker, bool iadvance, bool ichoice, int ivoInt, float iuidTag, string ixTag, bool iphoneTag)
    {
        knot = iknot;
        stitch = istitch;
        state = istate;
        content = icontent;
        speaker = ispeaker;
        advance = iadvance;
        choice = ichoice;
        voInt = ivoInt;
        uidTag = iuidTag;
        xTag = ixTag;
        phoneTag = iphoneTag;
    }
}
