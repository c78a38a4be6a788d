using UnityEngine;

/// <summary>
/// Field names are serialized keys; renaming one loses that value in existing data.
/// </summary>
[System.Serializable]
public class LyricText
{
    public string LocalizationID;
    public string Text;
    public float AppearDelay = 0f;
}

[System.Serializable]
public class LyricsData
{
    public LyricsGroup[] LyricsGroups;
}

[System.Serializable]
public class LyricsGroup
{
    public Lyric[] Lyrics;
}
