using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// Runs in edit mode too, so resizing and layout can be previewed without playing; play-only steps
/// check Application.isPlaying.
/// </summary>
[ExecuteInEditMode]
public class BasicDialogueBox : MonoBehaviour
{
    public enum bType { speech, choice, nameTag, button};

    /// <summary>
    /// Picks which branch each method takes: speech boxes animate through speechBoxController,
    /// choices and buttons through their own Animator.
    /// </summary>
    public BasicDialogueBox.bType boxType = BasicDialogueBox.bType.speech;

    public bool Phone = false;

    private Scr_PhoneMsgController phoneMsgController = null;
    public Scr_PhoneMsgController PhoneMsgController { get => phoneMsgController; set => phoneMsgController = value; }

    #region Resize Box Variables

    public float paddingX = 25.0f;
    public float paddingY = 25.0f;
    public float iosWidthPercent = 0.8f;

    public float minBoxWidth = 100.0f;
    public float maxBoxWidth = 400.0f;
    private float outlineSize = 5.0f;



    public float sizeSwitchDuration = 0.02f;

    private bool thisDown = false;



    #endregion

    //Defaults to talking
    private Helper_Ink.SpeechEffect currentSpeechEffect = Helper_Ink.SpeechEffect.talking;

    //Refence to choice master
    private ChoicesMaster choiceLink;
    private InkMaster inkMaster;

    //Variables January 2018
    private bool thisWasHovered, hover, waitingToExitHover;
    private bool scaleToggle, isScaling, newSpeaker;
    private float textWidth, textHeight;
    private bool widthAdded = false;
    public bool WidthAdded { get => widthAdded; set => widthAdded = value; }

    private Vector2 goToSize;
    private Vector3 startPos;

    public Vector3 StartPos { get => startPos; set => startPos = value; }

    private Animator anim;
    public AnimationCurve changeSizeCurve;
    private Color startCol;

    #region Components

    public RectTransform bubbleImg, hoverContainer;
    public TMPro.TextMeshProUGUI textBox;
    public GameObject indicator;
    public Scr_SpeechBoxController speechBoxController;
    RectTransform rt;

    #endregion

    void Start()
    {
        rt = GetComponent<RectTransform>();
        // Choice boxes sort independently of the parent canvas so their hide animation does not
        // redraw over the speech box.
        if (boxType == bType.choice)
        {
            //prevent choice affecting speechbox when hiding
            transform.parent.GetComponent<Canvas>().overrideSorting = true;
        }
    }




  

    /// <summary>
    /// Records the resting position before the appear animation moves the box, then fires the
    /// matching appear trigger.
    /// </summary>
    public void OnAppear()
    {
        startPos = GetComponent<RectTransform>().anchoredPosition;
        if (boxType == bType.speech)
        {
            if (Phone)
            {
                //Normally done in Choices/Speech box named PhoneMsgController
                if(anim == null)
                {
                    anim = GetComponent<Animator>();
                }
                if (anim != null)
                {
                    anim.SetTrigger("Appear");
                }
            }
            else
            {
                // Clearing a pending Hide first stops a queued hide from cancelling the new
                // speaker's appear animation.
                speechBoxController.GetComponent<Animator>().ResetTrigger("Hide");
                speechBoxController.GetComponent<Animator>().SetTrigger("NewSpeakerAppear");
            }
        }
        else
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            if (anim != null)
            {
                anim.SetTrigger("Appear");
            }
        }

        // While the story is waiting for the next choice, the engine is told this bubble has
        // finished appearing so it can continue.
        if (boxType == bType.speech)
        {
            //if you're not exactly sure what this does then good.
            if (Mgr_PlayState.IsLookingForNextChoice() )
            {
                inkMaster.BubbleDone();
            }
        }
    }
    
    //Base pushes dialogue line, setting bubble UI calls these two functions.
    public void PushDialogue(string speak, Helper_Ink.SpeechEffect sEffect, bool newBubble)
    {

        if (inkMaster == null)
        {
            inkMaster = InkMaster.ActiveInstance;
        }


        //Don't do this in edit mode, will always hide the bubble in edit mode since the Onhide method isn't being used
        if (Application.isPlaying)
        {

            if (inkMaster == null)
            {
                inkMaster = InkMaster.ActiveInstance;
            }
            // Subscribes so the next new bubble hides this one; ShutSpeaker unsubscribes, keeping
            // one handler per pushed line.
            inkMaster.onNewBubble += ShutSpeaker;
        }

        ApplySpeechTypeFX(sEffect);
        ShowSpeech(speak, newBubble);
    }

    //Updates text box and text effects.
    void ShowSpeech(string speak, bool newSpk)
    {


        if (textBox == null)
        {
            textBox = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        }


        if (Phone)
        {

            GetPhoneMaxWidth();
        }


        //Make text area transform on.

        textBox.text = speak.Trim();
        // Trims the text because preferredWidth counts leading and trailing whitespace, which
        // would widen the box.
        scaleToggle = true;
        newSpeaker = newSpk;

        //Message UI SetRT only changes sizeDelta after this function

        ScalingToFitText();

        //Onappear is not called at start of text display since the animator isn't set to appear for the next bubble
    }

    //Change images depending on speakType
    private void ApplySpeechTypeFX(Helper_Ink.SpeechEffect speechType)
    {
        // Returns early when the effect is unchanged so the sprite sheet is not reloaded for every
        // line.
        if (speechType == currentSpeechEffect) { return; }
        if (Phone) { return; }
        Image bubbleImgMask = bubbleImg.GetComponent<Image>();
        currentSpeechEffect = speechType;

        // Sprites are picked by index, so the order of sprites in this resource decides which
        // bubble shape each effect gets.
        Sprite[] speechTypeImages = Resources.LoadAll<Sprite>("dialogue_HiRes");


        switch (speechType)
        {
            //Talking is currently the same as yelling.
            case Helper_Ink.SpeechEffect.talking:
                bubbleImgMask.sprite = speechTypeImages[2];
                break;

            //Whispering is currently the same as thinking.
            case Helper_Ink.SpeechEffect.whispering:
                bubbleImgMask.sprite = speechTypeImages[3];
                break;

            case Helper_Ink.SpeechEffect.yelling:
                bubbleImgMask.sprite = speechTypeImages[2];
                break;

            case Helper_Ink.SpeechEffect.thinking:
                bubbleImgMask.sprite = speechTypeImages[3];
                break;
        }
    }



    #region Resizing the Box

    //Main function for resizing the box called by scr_uimanager
    public void ScalingToFitText()
    {

        if (rt == null)
        {
            rt = GetComponent<RectTransform>();
        }

        // Only the object named exactly "Bubble" hides its indicator while resizing.
        if (this.name == "Bubble")
        {
            indicator.SetActive(false);
        }



        //Fontsettings get text width give the width of it fits on a single line

        GetTextSize();
     
        goToSize = new Vector2(textWidth + (paddingX * 2.0f), textHeight + (paddingY * 2.0f));

        //Dialogue bubbles
        if (boxType == bType.choice || boxType == bType.button)
        {
            // The mask is shrunk by the outline size so the fill shows around it as an outline,
            // e.g. 250 x 90 gives a 245 x 85 mask.
            Vector2 goToMaskSize = (Vector2)new Vector3(goToSize.x - outlineSize, goToSize.y - outlineSize);
            rt.sizeDelta = goToSize;

            //Reset Images
            Transform button = transform.Find("Mask");
            // Needs children named "Mask" and "Mask/Fill"; a missing child throws here.
            button.GetComponent<RectTransform>().sizeDelta = goToMaskSize;
            Transform buttonOutline = transform.Find("Mask/Fill");
            buttonOutline.GetComponent<RectTransform>().sizeDelta = goToSize;
            OnAppear();
        }

        //Speech Dialogue bubbles
        else if (boxType == bType.speech)
        {
            if (Phone)
            {
                // Forces a mesh rebuild so the text geometry matches the new size before the box
                // is resized.
                textBox.ForceMeshUpdate();
                rt.sizeDelta = goToSize;
                OnAppear();
            }
            else
            {
                textBox.ForceMeshUpdate();
                rt.sizeDelta = goToSize;

                //Refresh if this is a hovered box/ new speaker
                if (newSpeaker || !Application.isPlaying || Mgr_PlayState.IsTimeTravelling())
                {
                    hoverContainer.sizeDelta = goToSize;
                    bubbleImg.sizeDelta = goToSize;
                    OnAppear();
                }
                //Just changing size of regular speech bubble
                else
                {
                    //Set rects to activate animations for changing size
                    hoverContainer.sizeDelta = goToSize;
                    bubbleImg.sizeDelta = goToSize;

                    if (anim == null)
                    {
                        anim = GetComponent<Animator>();
                    }

                    speechBoxController.GetComponent<Animator>().SetTrigger("Refresh");

                    //This is a way for the inkmaster to communicate with the player
                    //Also see inkmaster yield and WAIT function
                    if (Mgr_PlayState.IsLookingForNextChoice())
                    {
                        InkMaster.ActiveInstance.BubbleDone();
                    }
                }
            }
            
        }

        // Stored after resizing, since a change of size can move the anchored position.
        startPos = rt.anchoredPosition;

    }



    /// <summary>
    /// Measures text on a single line first; text wider than the max width wraps at a fixed width
    /// instead.
    /// </summary>
    private void GetTextSize()
    {      

        //For Dialogue Bubbles

        if (textBox == null)
        {
            textBox = GetComponentInChildren<TMPro.TextMeshProUGUI>();
        }

        // With wrapping off, preferredWidth is the width of the text as one line.
        textBox.enableWordWrapping = false;
        textBox.ForceMeshUpdate();
        textBox.alignment = TMPro.TextAlignmentOptions.TopLeft;

        //March 2022 proper padding for height. Old setting added double extra height
         textHeight = textBox.preferredHeight;
        textWidth = textBox.preferredWidth;

        //Set container widths and width adds
        if (textBox.preferredWidth < maxBoxWidth - (paddingX * 2))
        {
            textWidth = textBox.preferredWidth;
            textHeight = textBox.preferredHeight;
            if(textWidth + (paddingX * 2) < minBoxWidth)
            {
                textWidth = minBoxWidth- (paddingX * 2);
                textBox.alignment = TMPro.TextAlignmentOptions.Center;
            }
        }
       
        else if (textBox.preferredWidth >= maxBoxWidth-(paddingX*2))
        {

            textBox.ForceMeshUpdate();
            // Long text is capped at maxBoxWidth minus padding, e.g. 400 - 50 = 350, then wraps so
            // the height grows instead.
            textWidth = maxBoxWidth - (paddingX*2);
            textBox.enableWordWrapping = true;
            // The width is set before reading preferredHeight so TextMesh Pro measures the wrapped
            // lines; the 100 height is replaced below.
            textBox.GetComponent<RectTransform>().sizeDelta = new Vector2(textWidth, 100f);
            textHeight = textBox.preferredHeight;

            textBox.ForceMeshUpdate();
        }

        //Position of text box
        if (Phone == false)
        {
           
            //Margin
            if (boxType != bType.choice){
                // Offsets the text by the padding inside non-phone, non-choice boxes; choices keep
                // the text where it is placed.
                textBox.GetComponent<RectTransform>().anchoredPosition = new Vector2(paddingX, -paddingY);
            }
           //identity for choices
        }


        textBox.GetComponent<RectTransform>().sizeDelta = new Vector2(textWidth, textHeight);
        textBox.ForceMeshUpdate();
    }
    #endregion


    //Sets appear trigger in animator.
    // Called externally by MessageUImanager, it will hide the path it made.
    public void ShutSpeaker()
    {

        if (inkMaster == null)
        {
            inkMaster = InkMaster.ActiveInstance;
        }

        //This removes that one farts path
        inkMaster.onNewBubble -= ShutSpeaker;
        OnHide();
       
    }

    public void OnHide()
    {
        if (boxType == bType.speech)
        {
            if (!Phone)
            {
                speechBoxController.GetComponent<Animator>().SetTrigger("Hide");
            }
        }
        else if (boxType == bType.choice)
        {
            if (anim == null)
            {
                anim = GetComponent<Animator>();
            }
            if (anim != null)
            {
                anim.SetTrigger("Hide");
            }
        }
    }





    /// <summary>
    /// Choices reset and disable themselves; speech disables the parent so the whole speech group
    /// goes away.
    /// </summary>
    public void HideBox()
    {

        //Choice reset OFF
        //chaned from choicecontrol to scr_choicbox   
        if (boxType == bType.choice)
        {
            GetComponent<Scr_ChoiceBox>().ResetChoice();
            transform.gameObject.SetActive(false);
        }

        //Speech OFF
        else
        {

            transform.parent.gameObject.SetActive(false);
        }
    }


    private void GetPhoneMaxWidth()
    {
        if (phoneMsgController == null)
        {

            Debug.LogError("phoneMsgController null!", this);
            return;
        }

    }

}
