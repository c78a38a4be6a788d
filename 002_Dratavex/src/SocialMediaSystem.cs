/*
 * Keeps the social-media feed in step with the posts the player has already seen and with the
 * current language. On enable, and on each language change while the feed is visible,
 * BuildAllPosts spawns every seen post set not yet listed in BuiltInPosts. A language change first
 * clears the feed and that list, so everything is rebuilt in the new language. After building, the
 * scroller bounds are recalculated from the controller's and the container's heights.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Dratavex;

public class SocialMediaSystem : NotifStatusReporter
{
    public SocialMediaMsgController MessageController;
    public TouchpadAndJoystickScroller myScroller;
    LocalisationManager.Language lastLanguage;

    /// <summary>
    /// Awake and OnEnable both check this flag, so Init runs only on whichever comes first.
    /// </summary>
    bool init;
    public List<string> BuiltInPosts;

    public void Awake()
    {
        if (!init)
        {
            Init();
        }
    }

    public void Init()
    {
        BuiltInPosts = new List<string>();
        
        init = true;
    }

    void OnEnable()
    {
        if (!init)
        {
            Init();
        }

        // Language events are hooked only in play mode with a localisation manager present, and
        // OnDisable unhooks them under the same test.
        if (Application.isPlaying && LocalisationManager.Instance != null)
        {
            LocalisationManager.Instance.LanguageChanged += OnLanguageChanged;
        }
        
        BuildAllPosts();
    }

    void OnDisable()
    {
        if (Application.isPlaying && LocalisationManager.Instance != null)
        {
            LocalisationManager.Instance.LanguageChanged -= OnLanguageChanged;
        }
    }

    public void OnLanguageChanged()
    {
        if (MessageController.gameObject.activeInHierarchy)
        {
            BuildAllPosts();
        }
    }

    void BuildAllPosts()             //At the beginning, builds all already seen posts
    {
        // lastLanguage starts at the enum's default value. The first build therefore resets the
        // feed only if the current language differs from that default.
        if (Mgr_Settings.Language != lastLanguage)
        {
            lastLanguage = Mgr_Settings.Language;
            BuiltInPosts = new List<string>();

            MessageController.Reset();
        }

        foreach (string str in Mgr_Progression.AlreadySeenPosts)
        {
            if (!BuiltInPosts.Contains(str))
            {
                BuiltInPosts.Add(str);

                // postIndex counts only posts with a non-empty handle, so skipped posts don't
                // shift the translation keys. For set S with posts [handled, blank, handled], the
                // keys are S0 and S1.
                int postIndex = -1;

                foreach (var post in Mgr_Progression.AllAvailablePosts[str])
                {
                    if (post.Handle == "")
                    {
                        continue;
                    }
                                        
                    postIndex += 1;

                    if (Mgr_Settings.Language == LocalisationManager.Language.en)
                    {
                        // English uses the post data directly; the display name and handle are
                        // concatenated, and SpawnSMBubble then splits them on @.
                        MessageController.SpawnSMBubble(post.DisplayName + post.Handle, post.Message, post.Replies, post.Retweets, post.Likes);
                    }
                    else
                    {
                        // Other languages use one key, the set name plus the index, in the MISC
                        // table for the speaker and in the SM table for the message.
                        string dialogueKeyMisc = $"{str}{postIndex}"; //the ID tag of the dialogue passage in the ink
                        string displayName = LocalisationManager.TranslateDialogue(dialogueKeyMisc, "MISC");
                        string dialogueKeyMessage = $"{str}{postIndex}";

                        string message = LocalisationManager.TranslateDialogue(dialogueKeyMessage, "SM");
                        MessageController.SpawnSMBubble(displayName,message, post.Replies, post.Retweets, post.Likes);
                    }
                }
            }
        }

        // The controller's own height serves as the viewport and the container's accumulated
        // height as the content.
        float height = MessageController.GetComponent<RectTransform>().sizeDelta.y;
        float childHeight = MessageController.msgContainer.GetComponent<RectTransform>().sizeDelta.y;

        myScroller.DefineBounds(height, childHeight);
    }
}
