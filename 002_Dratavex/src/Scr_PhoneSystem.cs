/*
 * Drives the in-game phone UI: it switches panels, keeps one conversation panel per contact,
 * animates the contact header and the footer prompt, and saves or restores messages as a delimited
 * string. After the first conversation, a contact switch is deferred: SwitchContact stashes the
 * request and shows a footer Switch button, and SwitchContactFromButton replays it. firstConvo,
 * waitingForSwitchTrigger and disableFooterButtons are shared state that gate these flows, and the
 * footer buttons are re-enabled only when HideFooter finishes. GetContactPanel creates contact
 * panels on demand, and UnpackPhoneData relies on this to rebuild contacts from the format that
 * GetPhoneDataForSaves writes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

using TMPro;
using Rewired;
using Dratavex;

public class Scr_PhoneSystem : MonoBehaviour
{
    /// <summary>
    /// Durations are in seconds. The contact bar and the footer both use this fade time, and
    /// HideFooter waits this long before deactivating the footer.
    /// </summary>
    private float contactBarFadeTime = 0.33333333333f;   
    /// <summary>
    /// Vertical offset where the footer button starts each bump; LerpFooterUp raises it by the
    /// curve value times this amount.
    /// </summary>
    private float footerBumpSize = -70f;
    private float footerBumpTime = 1.2f;   
    private float swapOutTime = 0.16666666666f;
    private float waitBtwnOldNewHeaders = 0.33333333333f;   
    private float headerSlideInTime = 0.25f;

    #region Declarations

    /// <summary>
    /// Every contact's conversation panel. AddContact appends to this list and GetContactPanel
    /// searches it by contactName.
    /// </summary>
    [SerializeField] public List<Scr_ContactPanel> contacts;

    public GameObject incomingCallPanel;
    public GameObject conversationPanel;    

    public RectTransform FooterBar;
	/// <summary>
	/// ShowPrompt sets this to whichever of SwitchButton or CloseButton is shown. LerpFooterUp
	/// animates it, so ShowPrompt must run first.
	/// </summary>
	private RectTransform XButton;
	public RectTransform CloseButton;
	public RectTransform SwitchButton;

    public List<GameObject> panels;

	public RectTransform ContactBar;
	public TextMeshProUGUI contactNameText;
    public string currentContact;
    public Scr_ContactPanel currentContactPanel;
    public GameObject ConversationPanelPrefab;
    public AnimationCurve FooterCurve;
	/// <summary>
	/// When true, the next SwitchContact opens its panel at once with the open animation instead of
	/// waiting for the Switch button. OpenConversationPanel and CloseButtonClicked set it; the end
	/// of SwitchContact clears it.
	/// </summary>
	bool firstConvo;
    public AnimationCurve fadeCurve;

    /// <summary>
    /// Holds a pending contact switch, with its name and animation flag, until the player presses
    /// the Switch button.
    /// </summary>
    bool waitingForSwitchTrigger;
    string stashedName;
    bool stashedIgnoreAnims;
    public bool disableFooterButtons;

    public AnimationCurve headerCurve;
	#endregion

    /// <summary>
    /// Handler for the footer Switch button. The guard ignores repeat presses until HideFooter
    /// clears the flag. Because waitingForSwitchTrigger is set, the replayed SwitchContact skips
    /// the deferral branch.
    /// </summary>
    public void SwitchContactFromButton()
    {
        if (disableFooterButtons) { return; }
        disableFooterButtons = true;
        SwitchContact(stashedName, stashedIgnoreAnims);
    }

    public void SwitchContact(string contactName = null, bool ignoreAnims = false)
    {
        // Outside the first conversation, the first call only stashes the request, tells the
        // dialogue manager to wait, and shows the Switch prompt; nothing is switched yet.
        if (!firstConvo && !waitingForSwitchTrigger)
        {
            stashedName = contactName;
            stashedIgnoreAnims = ignoreAnims;
            waitingForSwitchTrigger = true;
            InkMaster.ActiveInstance.WaitingForPhoneClose = true;
            ShowPrompt(true);
            return;
        }
        else if (waitingForSwitchTrigger)
        {
            StartCoroutine(HideFooter());
            waitingForSwitchTrigger = false;
            InkMaster.ActiveInstance.WaitingForPhoneClose = false;
        }
        // Creates a new panel if no contact has this name.
        Scr_ContactPanel contactPanel = GetContactPanel(contactName);

        // Clears the UI selection before other panels are hidden or animated out.
        EventSystem.current.SetSelectedGameObject(null);

        // When contactName is null, the panel's GameObject name is used instead.
        currentContact = (contactName != null) ? contactName : contactPanel.gameObject.name;
        currentContactPanel = contactPanel;
        currentContactPanel.DisableScroller();

        SwitchPanel(conversationPanel);

		// Every other active panel tabs away. It is hidden instantly on the first conversation or
		// when ignoreAnims is set, and animated out otherwise. The target panel is activated, then
		// one of three things happens: on the first conversation it opens with the contact bar set
		// fully visible; otherwise it animates in while the header slides to the new name; with
		// ignoreAnims it is only renamed.
		foreach (Scr_ContactPanel contact in contacts) {
			if (contact != contactPanel) {

                if (contact.gameObject.activeInHierarchy)
                {
                    contact.messageController.TabAway();
                    if (firstConvo || ignoreAnims)
                    {
                        contact.gameObject.SetActive(false);
                    }
                    else
                    {
                        contact.AnimateOut();
                    }
                }
			}
            else if (contact == contactPanel)
            {
                contact.gameObject.SetActive(true);
                if (!ignoreAnims)
                {
                    if (firstConvo)
                    {
                        ContactBar.GetComponent<CanvasGroup>().alpha = 1;                
                        StartCoroutine(contact.AnimateOpen());
                        contactNameText.text = contactName;
                    }
                    else
                    {
                        contact.AnimateIn();
                        StartCoroutine(SwapTextHeader(contactName));
                    }
                }
                else
                {
                    contactNameText.text = contactName;
                }
            }
		}
		// Later switches take the deferred footer-button path until firstConvo is set again.
		firstConvo = false;
	}

	/// <summary>
	/// Searches contacts linearly by contactName. On a miss, it calls AddContact and then recurses.
	/// The recursive call finds the new panel, because AddContact appends a panel carrying that
	/// exact name, so an unknown name causes exactly one AddContact.
	/// </summary>
	public Scr_ContactPanel GetContactPanel(string contactName)
	{

		foreach (Scr_ContactPanel panel in contacts) {
			if (panel.contactName == contactName) {
				return panel;
			}
		}

		AddContact (contactName);
		return GetContactPanel (contactName);

	}

	public void OpenConversationPanel()
	{
		// Makes the next SwitchContact open immediately with the open animation.
		firstConvo = true;
        SwitchPanel(conversationPanel);
	}

	public void OpenCallScreen(string caller)
	{
		SwitchPanel(incomingCallPanel);
		// The caller's name goes into the incoming-call panel's ContactName/Text child, so that
		// child path must exist under the panel.
		incomingCallPanel.transform.Find ("ContactName/Text").GetComponent<TextMeshProUGUI> ().text = caller; 
	}

	/// <summary>
	/// Activates only p among the panels and deactivates the rest, touching only objects whose
	/// state differs. Passing an object that is not in panels deactivates all of them.
	/// </summary>
	public void SwitchPanel(GameObject p)
	{
		foreach(GameObject holder in panels)
		{
			if (holder == p && !holder.activeSelf) {
				holder.SetActive (true);
			}
			else if(holder != p && holder.activeSelf){
				holder.SetActive (false);
			}

		}
	}

	
	/// <summary>
	/// Instantiates a conversation panel under conversationPanel, stretches it to fill its parent
	/// with zero offsets, names it after the contact and registers it in contacts.
	/// </summary>
	public void AddContact (string contactName, List<string> contactsInGroup = null)
	{
		GameObject newConvoPanel = Instantiate (ConversationPanelPrefab);
		newConvoPanel.transform.SetParent (conversationPanel.transform);
        
		newConvoPanel.transform.localPosition = Vector2.zero;
		newConvoPanel.transform.localScale = Vector2.one;

		newConvoPanel.name = contactName;

		RectTransform convoRect = newConvoPanel.GetComponent<RectTransform> ();

		convoRect.anchorMin = new Vector2 (0.0f,0.0f);
		convoRect.anchorMax = new Vector2 (1.0f, 1.0f);
		convoRect.pivot = new Vector2 (0.5f, 0.5f);
		convoRect.offsetMin = new Vector2(0,0);
		convoRect.offsetMax = new Vector2(0,0);

        Scr_ContactPanel newPanel = newConvoPanel.GetComponent<Scr_ContactPanel>();

        newPanel.contactName = contactName;
        // The message controller is taken from the new panel's children, so the prefab must
        // contain a Scr_PhoneMsgController.
        newPanel.messageController = newPanel.GetComponentInChildren<Scr_PhoneMsgController>();

		contacts.Add (newPanel);



        Canvas.ForceUpdateCanvases();           //Force a canvas update so the new panel gets its correct size.
    }

    public void PositionConversationBox(Vector3 pos, Vector2 size)
    {
        conversationPanel.GetComponent<RectTransform>().sizeDelta = size;

        conversationPanel.GetComponent<RectTransform>().anchoredPosition = pos;
    }

    /// <summary>
    /// Serialises every contact whose message container has at least one child, as
    /// name{bubble}}bubble{. Each bubble is xTag}Speaker}content, and an image-only bubble stores
    /// MEDIA: followed by its media call. Example: contact A with two text bubbles gives
    /// A{t1}Ann}Hi}}t2}Me}Yo{.
    /// </summary>
    public string GetPhoneDataForSaves()
    {
        string thisPhoneDataString = "";
        foreach (var contact in contacts)
        {
            Transform messageContainerT = contact.messageController.msgContainer;
            if (messageContainerT.childCount >= 1)
            {
                thisPhoneDataString += contact.contactName + "{";
                foreach (Transform child in messageContainerT)
                {
                    PhoneBubble bubble = child.GetComponent<PhoneBubble>();
                    if (bubble != null)
                    {
                        // Separators depend on sibling index, so only the child at index 0 gets no
                        // leading }}.
                        if (child.GetSiblingIndex() > 0) { thisPhoneDataString += "}}"; } //Separator between bubbles
                        string thisbubblestring = bubble.xTag+ "}";
                        thisbubblestring += bubble.Speaker + "}";
                        // A bubble with no TextMeshProUGUI child counts as an image and is saved
                        // through the sprite name on its Image child.
                        if (bubble.GetComponentInChildren<TextMeshProUGUI>() == null)       //image-only bubble
                        {
                            thisbubblestring += "MEDIA:" + Mgr_Phone.GetMediaCallFor(bubble.transform.Find("Image").GetComponent<Image>().sprite.name); 
                        } 
                        else 
                        {
                            thisbubblestring += bubble.GetComponentInChildren<TextMeshProUGUI>().text;
                        }

                        thisPhoneDataString += thisbubblestring;
                    }
                }
                thisPhoneDataString += "{";
            }
        }

        return thisPhoneDataString;
    }

    /// <summary>
    /// Reverses GetPhoneDataForSaves. Splitting on { gives contact names at even indices and bubble
    /// lists at odd indices. The trailing { leaves an empty even entry that ends the loop; for
    /// example, A{x}Ann}Hi{ splits into [A, x}Ann}Hi, ""].
    /// </summary>
    public void UnpackPhoneData(string phoneData)
    {
        var splitPhone = phoneData.Split('{');
        Scr_ContactPanel contactPanel = null;
        for (var i = 0; i < splitPhone.Length; i++)
        {
            string b = splitPhone[i];

            if (i % 2 == 0)
            {
                if (b == "")     //empty string after the final delimiter
                {
                    break;
                }
                contactPanel = GetContactPanel(b);
                //you select the contact if the index is on the name rather than the contact data
            }
            else
            {
                // Each bubble is split on }} and then on }, and must give exactly xTag, speaker
                // and content. Any other count logs an error and stops the whole restore, leaving
                // the bubbles already rebuilt in place.
                string[] msgBubbles = b.Split(new string[] { "}}" }, System.StringSplitOptions.None);
                for (var j = 0; j < msgBubbles.Length; j++)
                {
                    var data = msgBubbles[j].Split('}');

                    if (data.Length != 3)
                    {
                        Debug.LogError("Missingdata chunk for phone bubble rebuild " + msgBubbles[j]);
                        return;
                    }
                    string xTag = data[0];
                    string charName = data[1];
                    string msgContent = data[2];

                    // Each bubble is rebuilt through the contact's message controller with its
                    // saved speaker, content and xTag.
                    contactPanel.messageController.NewPhoneMessage(charName, msgContent, true, xTag);
                }

                

            }
        }
    }

    /// <summary>
    /// Enables the current panel's scroller, so currentContactPanel must already be set. It then
    /// starts the footer fade, picks Switch or Close as the footer button stored in XButton, and
    /// starts that button's bump animation.
    /// </summary>
    public void ShowPrompt(bool switchContact = false)
    {
        currentContactPanel.EnableScroller();                   //Will allow the player to scroll using stick
        StartCoroutine(CoroutineAnimations.FadeCanvasGroup(false, FooterBar.GetComponent<CanvasGroup>(), contactBarFadeTime, fadeCurve, ignoreTimeScale: true));
        if (switchContact)
        {
            XButton = SwitchButton;
            SwitchButton.gameObject.SetActive(true);
            CloseButton.gameObject.SetActive(false);
        }
        else
        {
            XButton = CloseButton;
            SwitchButton.gameObject.SetActive(false);
            CloseButton.gameObject.SetActive(true);
        }
        StartCoroutine(LerpFooterUp());
    }

    /// <summary>
    /// firstConvo is set before the guard, so even an ignored repeat press makes the next
    /// SwitchContact open directly. After that, it closes the current panel, fades the contact bar
    /// and hides the footer; the buttons stay disabled until HideFooter finishes.
    /// </summary>
    public void CloseButtonClicked()
    {
        firstConvo = true;

        if (disableFooterButtons) { return; }
        disableFooterButtons = true;

        currentContactPanel.DisableScroller();

        StartCoroutine(currentContactPanel.AnimateClose());
        StartCoroutine(CoroutineAnimations.FadeCanvasGroup(true, ContactBar.GetComponent<CanvasGroup>(), contactBarFadeTime, fadeCurve, ignoreTimeScale: true));
        StartCoroutine(HideFooter());

    }

    /// <summary>
    /// Deactivates the footer and re-enables the footer buttons only after the fade duration.
    /// WaitForSeconds counts scaled time, whereas the fade is run with ignoreTimeScale.
    /// </summary>
    IEnumerator HideFooter()
    {
        StartCoroutine(CoroutineAnimations.FadeCanvasGroup(true, FooterBar.GetComponent<CanvasGroup>(), contactBarFadeTime, fadeCurve, ignoreTimeScale: true));
        
        yield return new WaitForSeconds(contactBarFadeTime);

        FooterBar.gameObject.SetActive(false);

        disableFooterButtons = false;
    }

	/// <summary>
	/// Moves XButton from footerBumpSize along FooterCurve over footerBumpTime. While the footer
	/// stays active it restarts itself, so the bump loops until the footer is deactivated.
	/// </summary>
	IEnumerator LerpFooterUp()
	{

		float duration = footerBumpTime;
		float time = 0;
		float evalFactor = 1f / duration;

        Vector2 startPos = new Vector2(0, footerBumpSize);

        XButton.anchoredPosition = startPos;

        FooterBar.gameObject.SetActive(true);

        while (time <= duration)
		{
            // When paused, it waits one extra frame before this step.
            if (Mgr_PlayState.IsPaused()) { yield return new WaitForEndOfFrame(); }

            float curveValue = 0f;
			curveValue = FooterCurve.Evaluate(time * evalFactor);
			time += Time.deltaTime;

			// With footerBumpSize at -70, y = -70 + 70 × curve: a curve value of 0 gives -70 and a
			// value of 1 gives 0.
			XButton.anchoredPosition = new Vector2(0, startPos.y - (footerBumpSize * curveValue));

			yield return new WaitForEndOfFrame();
		}

        if (FooterBar.gameObject.activeInHierarchy)
        {
            StartCoroutine(LerpFooterUp());
        }
        else
        {
            // Once the footer is inactive, the button is left at y = 70.
            XButton.anchoredPosition = new Vector2(0, -footerBumpSize);
        }
    }

    /// <summary>
    /// Places and sizes the conversation panel from the PhoneViewPosition under the current view.
    /// It returns with no change when there is no view or no marker.
    /// </summary>
    public void SetPositionAndSize()
    {
        if(!ViewController.CurrentView)
        {
            return;
        }
        PhoneViewPosition phoneView = ViewController.CurrentView.transform.GetComponentInChildren<PhoneViewPosition>();
        if (!phoneView)
        {
            return;
        }
        conversationPanel.transform.localPosition = phoneView.NewCanvasPos();
        conversationPanel.GetComponent<RectTransform>().sizeDelta = phoneView.NewCanvasSize();
    }

    /// <summary>
    /// Slides the header text left by up to 500 units over swapOutTime and pauses for
    /// waitBtwnOldNewHeaders. It then sets the new name, puts the text at +500 and slides it back
    /// over headerSlideInTime. Both legs follow headerCurve.
    /// </summary>
    public IEnumerator SwapTextHeader(string newName)
    {
        float time = 0f;
        float evalFactor = 1f / swapOutTime;
        float amountToMoveOut = 500f;

        RectTransform textRT = contactNameText.GetComponent<RectTransform>();

        while (time <= swapOutTime)
        {
            if (Mgr_PlayState.IsPaused()) { yield return new WaitForEndOfFrame(); }

            float curveValue = 0f;
            curveValue = headerCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            textRT.anchoredPosition = new Vector2(-curveValue * amountToMoveOut, 0);

            yield return new WaitForEndOfFrame();
        }
        yield return new WaitForSeconds(waitBtwnOldNewHeaders);

        contactNameText.text = (newName);

        textRT.anchoredPosition = new Vector2(amountToMoveOut, 0);

        evalFactor = 1 / headerSlideInTime;
        time = 0f;

        while (time <= headerSlideInTime)
        {
            if (Mgr_PlayState.IsPaused()) { yield return new WaitForEndOfFrame(); }

            float curveValue = 0f;
            curveValue = headerCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            // Example: a curve value of 0.5 puts the text at 500 − 250 = 250, halfway back.
            textRT.anchoredPosition = new Vector2(amountToMoveOut -(curveValue * amountToMoveOut), 0);

            yield return new WaitForEndOfFrame();
        }

        // Snaps the text to 0, because the loop can stop before the curve reaches its end.
        textRT.anchoredPosition = new Vector2(0, 0);
    }
}
