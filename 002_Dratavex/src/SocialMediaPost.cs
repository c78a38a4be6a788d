/*
 * Fills a social-media post view with fonts, names and stats, and defines Data, a record parsed
 * from tab-separated lines. ParseString expects seven fields: ID, display name, handle, three
 * counts and the message. A blank ID reuses the previous line's ID through the static lastID, so
 * lines must be parsed in order. Counts that Create receives as negative are made up at random,
 * bounded by the like count.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.Timeline;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Random = UnityEngine.Random;

public class SocialMediaPost : MonoBehaviour
{
    public TextMeshProUGUI DisplayName;
    public TextMeshProUGUI Handle;
    public RectTransform AvatarContainer;
    public float AvatarSize = 130;

    public TextMeshProUGUI Likes;
    public TextMeshProUGUI Replies;
    public TextMeshProUGUI Retweets;

    public TextMeshProUGUI TextBox;

    private string ShortenThousands(int x)
    {
        // Values above 999 use integer division by 1000, so 1999 shows as 1k while 999 stays 999.
        if (x > 999)
        {
            x = x / 1000;
            return x.ToString() + "k";
        }
        else
        {
            return x.ToString();
        }
    }

    public void PassNames(string displayName, string handle)
    {
        DisplayName.font = LocalisationManager.currentFont;
        DisplayName.text = displayName;

        Handle.font = LocalisationManager.currentFont;
        Handle.text = handle;

        // Each label's rect is sized to its text's preferred size, which is read after the font
        // and text are set.
        DisplayName.GetComponent<RectTransform>().sizeDelta = new Vector2(DisplayName.preferredWidth, DisplayName.preferredHeight);
        Handle.GetComponent<RectTransform>().sizeDelta = new Vector2(Handle.preferredWidth, Handle.preferredHeight);
    }

    public void PassStats(int replies, int retweets, int likes)
    {
        Likes.text = ShortenThousands(likes);
        Replies.text = ShortenThousands(replies);
        Retweets.text = ShortenThousands(retweets);
    }

    public class Data
    {
        public string ID;
        public string DisplayName;
        public string Handle;
        public int Replies;
        public int Retweets;
        public int Likes;
        public string Message;

        static public string lastID;

        static public Data Create(string id, string displayName, string handle, string message, int replies = -1, int retweets = -1, int likes = -1)
        {
            Data d = new Data();
            d.ID = id;
            d.DisplayName = displayName;
            d.Handle = handle;
            // Random.Range with ints excludes its maximum, so likes fall in 1 to 98, and replies
            // and retweets fall in 0 to likes minus 1.
            d.Likes = (likes >= 0) ? likes : Random.Range(1, 99);
            d.Replies = (replies >= 0) ? replies : Random.Range(0, d.Likes);
            d.Retweets = (retweets >= 0) ? retweets : Random.Range(0, d.Likes);
            d.Message = message;
            return d;
        }

        static public Data ParseString(string s)
        {
            var args = s.Split('\t');
            // A line without exactly seven tab-separated fields yields a post whose text fields
            // all read error, with random stats.
            if (args.Length != 7)
            {
                return SocialMediaPost.Data.Create("error", "error", "error", "error");
            }
            if (args[0] != "")
            {
                lastID = args[0];
            }
            int temp;
            // If the replies column is not a number, all three stats are randomised. Otherwise a
            // non-numeric retweets or likes field becomes 0, because TryParse writes 0 when it
            // fails.
            if (!int.TryParse(args[3], out temp))
            {
                return SocialMediaPost.Data.Create(lastID, args[1], args[2], args[6]);
            }
            else
            {
                int[] intStats = new int[3] { -1, -1, -1 };
                int.TryParse(args[3], out intStats[0]);
                int.TryParse(args[4], out intStats[1]);
                int.TryParse(args[5], out intStats[2]);
                return SocialMediaPost.Data.Create(lastID, args[1], args[2], args[6], intStats[0], intStats[1], intStats[2]);
            }
        }
    }
}
