/*
 * Holds a flat copy of one Ink timeline clip's timing and node settings, filled by Initialise from
 * the clip's Ink_StateClip template. The interval fields start at -1, so a range that was never
 * set can be told apart from one starting at zero.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Timeline;

[Serializable]
public class InkClipData
{
    public string xTag;
    public int DebugID;


    //General Data
    public double Start;
    public double End;
    public bool IntFirst;
    public double IntFirstStart = -1;
    public double IntFirstEnd = -1;
    public bool IntAfter;
    public double IntAfterStart = -1;
    public double IntAfterEnd = -1;

    //NodeType
    public bool LLPassage;
    public bool ChoicePoint;

    //Dialogue
    public string Speaker;


    //Common/Opt.
    public float WaitTime;

    //ChoicePoint
    public List<string> ChoiceOptionTags;


    /// <summary>
    /// E.g. Start 2.0 and End 5.5 give 3.5.
    /// </summary>
    public double Duration => End - Start;

    public void Initialise(TimelineClip clip)
    {
        // A clip whose asset is not an Ink_StateClip is logged and leaves every field untouched.
        var template = (clip.asset as Ink_StateClip)?.template;
        if (template == null)
        {
            Debug.LogError("Tried to process a non Ink Clip into ink clip data");
            return;
        }

        xTag = template.xTag;
        DebugID = template.debugID;
        Start = clip.start;
        End = clip.end;
        
        IntFirst = template.hasIntFirst;
        IntFirstStart = template.IntFirstStart;
        IntFirstEnd = template.IntFirstEnd;

        IntAfter = template.hasIntAfter;
        IntAfterStart = template.IntAfterStart;
        IntAfterEnd = template.IntAfterEnd;

        LLPassage = template.llPassage;
        ChoicePoint = template.isChoicePoint;

        Speaker = template.speaker;

        // Option tags are assigned only for choice points; otherwise ChoiceOptionTags keeps its
        // previous value.
        if (ChoicePoint)
        {
            ChoiceOptionTags = template.linkedChoiceTags;
        }

        // WaitTime prefers an explicit voice-over override, then the audio clip's length, else -1
        // for no known wait; e.g. override -1 with a 3.2 s clip gives 3.2.
        if (template.voLengthOverride != -1)
        {
            WaitTime = (float)template.voLengthOverride;
        }
        else if (template.audioClip != null)
        {
            WaitTime = template.audioClip.length;
        }
        else
        {
            WaitTime = -1;
        }
    }
}
