/// <summary>
/// Serializable pair of strings, from and to, set as data.
/// </summary>
[System.Serializable]
public struct MusicVideoAltSkeletonSwap
{
    public string from;
    public string to;
}
