/*
 * Loads tab-separated dialogue rows from the MinigameBarks text resource into a JSON object keyed
 * by ID, each entry holding Speaker and Content strings. The data is built in Start, or on the
 * first lookup if that comes sooner. The resource is cached in a field, so a rebuild reuses it.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class SpreadsheetDialogue : MonoBehaviour
{
    TextAsset spreadsheetFile;
    JSONObject data;
    string[] seperators = {"\t" };
    void Start()
    {
        data = PullFullSheet();
    }
    public JSONObject PullFullSheet()
    {
        JSONObject output = new JSONObject();
        if(spreadsheetFile == null)
        {
            spreadsheetFile = (Resources.Load("MinigameBarks") as TextAsset);
        }

        // Lines are split on '\n' only, so with CRLF endings a trailing carriage return stays at
        // the end of each content string.
        string[] lines = spreadsheetFile.text.Split('\n');

        foreach (var item in lines)
        {
            // Splitting into at most 4 fields keeps any further tabs inside the content. Column 0
            // is ignored, 1 is the key, 2 the speaker and 3 the content.
            string[] splits = item.Split(seperators, 4, StringSplitOptions.None);
            // Rows with fewer than four fields, or an empty key, speaker or content, are skipped;
            // a repeated key keeps the later row.
            if(splits.Length<4 || splits[1] == "" || splits[2] == "" || splits[3] == "")
            {
                continue;
            }
            string key = splits[1];
            JSONObject entry = new JSONObject();
            entry.Add("Speaker", splits[2]);
            entry.Add("Content", splits[3]);
            output[key] = entry;
        }

        
        return output;
    }

    public string GetSpeaker(string id)
    {
        if(data == null)
        {
            data = PullFullSheet();
        }
        if (data[id] == null)
        {
            Debug.LogError(id + " does not exist in this sheet");
        }
        return data[id]["Speaker"];
    }

    public string GetContent(string id)
    {
        if(data == null)
        {
            data = PullFullSheet();
        }
        if (data[id] == null)
        {
            Debug.LogError(id + " does not exist in this sheet");
        }
        return data[id]["Content"];
    }
    
}
