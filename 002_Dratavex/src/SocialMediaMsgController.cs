/*
 * Builds a scrolling feed of social-media posts inside msgContainer. Each SpawnSMBubble call
 * instantiates the SocialMediaPost prefab from Resources and sizes it to its wrapped text with
 * ResizeNewBubble. It also splits the speaker into a display name and a handle, attaches an
 * avatar, and grows the container by the post's height. currentContainerHeight and lastBubble
 * carry the running layout between calls, and Reset clears both along with the children. An
 * instance registers itself as ActiveInstance when enabled and unregisters when disabled or
 * destroyed.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class SocialMediaMsgController : MonoBehaviour 
{
    public RectTransform msgContainer;

    /// <summary>
    /// Running total of post heights. Each new post is anchored at this total plus its own height,
    /// and the container's height is set to the new total.
    /// </summary>
    float currentContainerHeight;

    public AudioClip blipClip;
    static float bubbleWidth = 1300;

    bool ignoreAnims;

    string bubbleContent;
    string displayName;
    string handle;
    SocialMediaPost currentPost;

    /// <summary>
    /// Holds the most recently enabled instance. OnDisable and OnDestroy clear it only while it
    /// still points to this instance.
    /// </summary>
    static SocialMediaMsgController activeInstance;
    public static SocialMediaMsgController ActiveInstance
    {
        get
        {
            return activeInstance;
        }
        set
        {
            activeInstance = value;
        }
    }

    /// <summary>
    /// Sets container height and lastBubble back so the next post starts at 0. Children are copied
    /// to a list before they are destroyed.
    /// </summary>
    public void Reset()
    {
        currentContainerHeight = 0;
        msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, currentContainerHeight);
        lastBubble = null;

        List<Transform> copyOfChildren = new List<Transform>();
        foreach (Transform child in msgContainer.transform)
        {
            copyOfChildren.Add(child);
        }

        foreach (Transform child in copyOfChildren)
        {
            Destroy(child.gameObject);
        }
    }

    public void OnEnable()
    {
        ActiveInstance = this;
    }

    public void OnDisable()
    {
        if (ActiveInstance == this)
        {
            ActiveInstance = null;
        }
    }

    public void OnDestroy()
    {
        if (ActiveInstance == this)
        {
            ActiveInstance = null;
        }
    }



    GameObject lastBubble;

    //int = replies ; int2 = retweets ; int3 = likes ; 

    public void SpawnNewBubble(string speaker, string content, bool oldMessageFlag = false)
    {
        ignoreAnims = oldMessageFlag;
        
        SpawnSMBubble(speaker, content);
    }

    public void SpawnSMBubble(string speaker, string content, int replies = -1, int retweets = -1, int likes = -1)
    {
        // With no previous post, either on a fresh start or after Reset, layout restarts from
        // height 0.
        if (lastBubble == null)
        {
            currentContainerHeight = 0;
        }
        bubbleContent = content;

        GameObject newBubble = Instantiate(Resources.Load("SocialMediaPost", typeof(GameObject))) as GameObject;

        newBubble.transform.SetParent(msgContainer.transform);
        newBubble.transform.position = new Vector2(0, 0);
        newBubble.transform.localScale = new Vector2(1, 1);

        currentPost = newBubble.GetComponent<SocialMediaPost>();

        float tB = ResizeNewBubble(newBubble, bubbleContent, currentPost, currentContainerHeight);   //TB = the height of the content

        // The speaker is expected as displayName@handle, so Ann@ann_x gives Ann and @ann_x.
        // Without any @, an error is logged and the whole speaker is used for both. With more than
        // one @, the parts after the second are dropped.
        string[] s1 = speaker.Split('@');

        if (s1.Length < 2)
        {
            Debug.LogError("No social media handle declared in this speaker!!");
            displayName = speaker;
            handle = "@" + speaker;
        }
        else
        {
            displayName = s1[0];
            handle = "@" + s1[1];
        }

        currentPost.PassNames(displayName, handle);
        currentPost.PassStats(replies, retweets, likes);

        SpawnAvatar(handle);

        // Example: posts of height 120 and then 80 are anchored at y 120 and y 200, and the
        // container ends 200 high.
        currentContainerHeight += tB;
        msgContainer.sizeDelta = new Vector2(msgContainer.sizeDelta.x, currentContainerHeight);

        lastBubble = newBubble;

        GetComponent<AudioSource>().PlayOneShot(blipClip, 0.5f);

        // The post's PhoneBubble gets the current dialogue tag, so the prefab must carry a
        // PhoneBubble component.
        newBubble.GetComponent<PhoneBubble>().xTag = InkMaster.ActiveInstance.ClipList.CurrentTag;


    }
    /// <summary>
    /// Static, and depends only on its arguments and the fixed width. It sets the text in the
    /// current localisation font with word wrapping on, and forces a mesh update so preferredHeight
    /// is current. It then sizes the post to 1300 by that height and returns the height. With
    /// skipAnchoring set, the position is left unchanged.
    /// </summary>
    public static float ResizeNewBubble(GameObject newBubble, string content, SocialMediaPost currentPost, float currentHeight = 0f, bool skipAnchoring = false)     //This is the function that determines position of the bubbles when they appear
    {
        RectTransform msgRT = newBubble.GetComponent<RectTransform>();
        SocialMediaPost sMPost = msgRT.GetComponent<SocialMediaPost>();

        sMPost.TextBox.font = LocalisationManager.currentFont;
        sMPost.TextBox.text = content;
        sMPost.TextBox.enableWordWrapping = true;
        sMPost.TextBox.ForceMeshUpdate();

        sMPost.TextBox.enableWordWrapping = true;

        sMPost.TextBox.ForceMeshUpdate();

        float tWidth = bubbleWidth;
        float tHeight = currentPost.TextBox.preferredHeight;
        msgRT.sizeDelta = new Vector2(tWidth, tHeight);

        if (!skipAnchoring)
        {
            msgRT.anchoredPosition = new Vector2(0, currentHeight + tHeight);
        }

        return tHeight;
    }

    public void SpawnAvatar(string handle)
    {
        SpawnAvatarOnPost(currentPost, handle);
    }

    /// <summary>
    /// Loads the sprite at SocialIcons/&lt;handle&gt; from Resources, which returns null when no
    /// such sprite exists.
    /// </summary>
    public static Sprite AvatarImageFromHandle(string handleNoAt)
    {
        string path = "SocialIcons/" + handleNoAt;
        return Resources.Load<Sprite>(path);
    }

    public static Image SpawnAvatarOnPost(SocialMediaPost currentPost, string handle)
    {
        handle = handle.Substring(1);

        Sprite image = AvatarImageFromHandle(handle);

        var avatarPrefab = image == null ? "Blank" : "Avatar";
        bool missingAvatar = image == null;
        GameObject avatar = Instantiate(Resources.Load<GameObject>("PhoneAvatars/" + avatarPrefab));
        avatar.transform.SetParent(currentPost.AvatarContainer);

        avatar.transform.localScale = Vector2.one;
        avatar.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
        avatar.GetComponent<RectTransform>().sizeDelta = new Vector2(currentPost.AvatarSize, currentPost.AvatarSize);

        if (missingAvatar)
        {
            if (handle.Length == 2)
            {
                avatar.GetComponentInChildren<TextMeshProUGUI>().text = handle;
            }
            else
            {
                avatar.GetComponentInChildren<TextMeshProUGUI>().text = handle[0].ToString();
            }

            return null;
        }

        var image2 = avatar.GetComponent<Image>();
        image2.sprite = image;

        return image2;
    }

    /// <summary>
    /// Destroys every post but, unlike Reset, leaves the container height and lastBubble unchanged.
    /// </summary>
    public void Clear()
    {
        foreach (Transform child in msgContainer)
        {
            Destroy(child.gameObject);
        }
    }
}
