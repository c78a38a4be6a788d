/*
 * Builds a rich-text credits roll for a TextMeshPro object and scrolls it. GenerateText turns the
 * serialized creditsData groups into one string of TMP tags, and UpdateText sets the text layout.
 * Update counts down delayTimeRemaining, then each frame adds mouse-wheel and UI-vertical axis
 * input from Rewired player 0 to currentPosition and moves the container to that height. Past the
 * end it fires the end handler. StartCredits stores the back and end handlers that PressedBack and
 * the end check invoke.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TMPro;
using UnityEngine;

using Rewired;

using UGUICanvas = UnityEngine.Canvas;

public class CreditsTMP : MonoBehaviour
{
#region DataTypes
    public TextAsset creditsJson;
    /// <summary>
    /// Source data for GenerateText; each group's type picks one of three layouts.
    /// </summary>
    public Credits creditsData;

    [Serializable]
    public struct CorporateLogoData
    {
        public string name;
        public int size;
    }

    [Serializable]
    public class Credits
    {

        [SerializeField]
        public List<CreditsGroup> creditsGroups;
    }

    [Serializable]
    public class CreditsGroup
    {
        public string title;
        public GroupType type;
        public List<CreditsContent> content;

        public enum GroupType
        {
            TwoColumn,
            OneColumn,
            Misc,
        }
    }

    [Serializable]
    public class CreditsContent
    {
        public string name;
        public List<string> roles;
    }
#endregion

    [Space(4), Header("Coroporate Logo String"), SerializeField]
    public CorporateLogoData[] corporateLogos = new CorporateLogoData[]{
        new CorporateLogoData
        {
            name = "QuataBex",
            size = 0,
        },
        new CorporateLogoData
        {
            name = "CybeVel",
            size = 1,
        },
        new CorporateLogoData
        {
            name = "TotalEditionJ",
            size = 1,
        },
        new CorporateLogoData
        {
            name = "ElfMainProg",
            size = 1,
        },
    };


    [Space(4), Header("Objects")]
    public TextMeshProUGUI textObj;
    public RectTransform container;

    public bool rebuildOnAwake = false;
    [Space(4), Header("Styling")]
    public float spaceBetweenRoles;
    public int linesAfterTitle;
    public int linesBeforeTitle;

    [Space(4), Header("Controls")]
    public JoystickSides JoystickSide = JoystickSides.Left;

    public enum JoystickSides
    {
        Left,
        Right,
    }

    [Space(4), Header("Behaviour")]
    public float delayTime;
    public float scrollSpeed;
    public float scrollSpeedMultiplier;
    public bool activated;
    /// <summary>
    /// Counts down in Update; while it is above zero a start is pending and StartCredits returns
    /// early. Awake's StopCredits refills it, so the countdown begins as soon as the object is
    /// active.
    /// </summary>
    public float delayTimeRemaining;

    /// <summary>
    /// Scroll offset written into the container's local y each frame; SetScrollPosition keeps it at
    /// zero or above.
    /// </summary>
    public float currentPosition;
    public float scrollSpeedModifier;

    public Action backEvent;
    public Action endEvent;

    /// <summary>
    /// Populate Text with credit string.
    /// </summary>
    public void Awake() {
        container = GetComponent<RectTransform>();

        if(rebuildOnAwake){
            GenerateText();
            UpdateText();
        }
        StopCredits();
    }

    public void Update() {

        // The pending delay counts down, then the credits start scrolling.
        if(!activated && delayTimeRemaining > 0){
            delayTimeRemaining -= Time.deltaTime;
            activated = delayTimeRemaining <= 0;
        }

        if(activated){
            Player pl = ReInput.players.GetPlayer(0);
            Mouse mouse = ReInput.controllers.Mouse;
            // With the mouse disabled the wheel value is replaced by a fixed 0.01, giving a slow
            // steady scroll: with scrollSpeed 50 and a 0.016 s frame, 0.01 × 50 × 0.016 × 125 = 1
            // unit per frame. With the mouse enabled one wheel notch gives 1 × 50 × 0.016 × 1000 =
            // 800, clamped to 350.
            float rate = mouse.enabled ? 1000 : 125f;
            float mouseScrollVal = (mouse.enabled ? UnityEngine.Input.mouseScrollDelta.y : 0.01f);
            float mouseScroll = Mathf.Clamp(mouseScrollVal * scrollSpeed * Time.deltaTime * rate, -350f, 350f);  

            // The UI vertical axis both adds its own scroll and raises the modifier 1 + axis ×
            // scrollSpeedMultiplier that scales that scroll; the modifier is stored first, so the
            // same frame's value is used.
            SetScrollSpeedModifier(1f + (pl.GetAxis(RewiredConsts.Action.Default_UIVertical) * scrollSpeedMultiplier));
            SetScrollPosition(mouseScroll + (pl.GetAxis(RewiredConsts.Action.Default_UIVertical) * scrollSpeed * Time.deltaTime * scrollSpeedModifier));

            // The credits end once the text has scrolled 3000 units past its own height.
            if (currentPosition >= container.sizeDelta.y + 3000){
                activated = false;
                endEvent?.Invoke();
            }   

            // Only the y coordinate changes; x and z are kept.
            container.localPosition = new Vector3(container.localPosition.x, currentPosition, container.localPosition.z);
        }   
    }

    public void FixedUpdate(){

    }

    /// <summary>
    /// Start Credits.
    /// </summary>
    public void StartCredits(Action back, Action end) {
        // The handlers replace any from an earlier call, so a restart does not invoke them twice.
        backEvent = back;
        endEvent = end;
        // A pending countdown means the roll is already starting, so the call only replaces the
        // handlers.
        if (delayTimeRemaining > 0){
            return;
        }

        delayTimeRemaining = delayTime;
        gameObject.SetActive(true);
    }

    public void StartCredits(){
        if (delayTimeRemaining > 0){
            return;
        }

        delayTimeRemaining = delayTime;
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Stop Credits.
    /// </summary>
    public void StopCredits()
    {
        activated = false;
        delayTimeRemaining = delayTime;
        // SetScrollPosition adds its argument, so passing 0 keeps the current offset and only
        // clamps a negative value to zero.
        SetScrollPosition(0);
    }

    public void PressedBack(){
        backEvent?.Invoke();
    }

    public void SetScrollSpeedModifier(float modifier){
        scrollSpeedModifier = modifier;
    }

    public void SetScrollPosition(float pos){
        // Adds to the offset rather than replacing it, then clamps at zero so the text never moves
        // below its starting height.
        currentPosition += pos;
        if (currentPosition < 0){
            currentPosition = 0;
        }
    }

    /// <summary>
    /// Generate Text.
    /// </summary>
    public void GenerateText() {
        textObj.text = GenerateText(creditsData);
        UpdateText();
    }

    /// <summary>
    /// Update Text.
    /// </summary>
    public void UpdateText() {
        // Turning wrapping off keeps each credits line, with its <pos> tags, on a single line of
        // text.
        textObj.enableWordWrapping = false;
        textObj.alignment = TextAlignmentOptions.TopLeft;
        textObj.margin = new Vector4(0, 0, 0, 100);
    }

    /// <summary>
    /// Generate Text.
    /// </summary>
    /// Translates a Credits object into its string representation.
    public string GenerateText (Credits credits)
    {
        // Set Credit Pos to beginning
        currentPosition = 0;
        
        
        StringBuilder strBuild = new StringBuilder();
        int numberOfLines = 0;

        foreach (CreditsGroup group in credits.creditsGroups)
        {
            // Each group type has its own layout; blank lines are written as " \n".
            switch(group.type)
            {
                case CreditsGroup.GroupType.TwoColumn:
                    // Generate space about each role group
                    for (int space = 0; space < linesBeforeTitle; space++){
                        // 1 empty line
                        strBuild.Append(" \n");
                        numberOfLines++;
                    } 

                    // Title
                    strBuild.Append(Bolded(group.title) + " \n");
                    numberOfLines++;

                    // Generate space about each role group
                    for (int space = 0; space < linesAfterTitle; space++){
                        // 1 empty line
                        strBuild.Append(" \n");
                        numberOfLines++;
                    } 

                    foreach(CreditsContent content in group.content){
                        // The first role sits left of the 50% mark, shifted by GetLeftColumnPos,
                        // and the underlined name starts at 50%. Later roles get their own lines
                        // in the left column only.
                        strBuild.Append("<pos="+GetLeftColumnPos(Bolded(content.roles[0]))+"%>");

                        strBuild.Append(Bolded(content.roles[0]));

                        strBuild.Append("<pos=50%>");

                        strBuild.Append("<u>"+content.name+"</u>     \n");

                        for (int i = 1; i < content.roles.Count; i++){
                            strBuild.Append("<pos="+GetLeftColumnPos(Bolded(content.roles[i]))+"%>");
                            strBuild.Append(Bolded(content.roles[i]));
                            strBuild.Append("\n");
                        }

                        if(spaceBetweenRoles > 0)
                        {
                            for (int space = 0; space < spaceBetweenRoles; space++){
                                // n amount empty. line
                                strBuild.Append(" \n");
                                numberOfLines++;
                            }
                        }
                    }

                    break;
                case CreditsGroup.GroupType.OneColumn:
                    // OneColumn entries get two blank lines, the plain name, then each role in
                    // bold on its own line.
                    foreach(CreditsContent content in group.content){
                        strBuild.Append(" \n");
                        strBuild.Append(" \n");
                        numberOfLines += 2;

                        strBuild.Append(content.name);
                        strBuild.Append("     \n");
                        numberOfLines++;

                        foreach(string role in content.roles)
                            {
                                strBuild.Append(Bolded(role));
                                strBuild.Append(" \n");
                                
                                numberOfLines++;
                            }
                    }
                        break;
                case CreditsGroup.GroupType.Misc:
                    foreach(CreditsContent content in group.content){
                        for (int space = 0; space < linesBeforeTitle; space++){
                            // 1 empty line
                            strBuild.Append(" \n");
                            numberOfLines++;
                        } 

                        // With at least one role, the name becomes a bold title and printing
                        // starts at roles[1], so roles[0] is not written. With no roles only the
                        // blank lines above are added.
                        int hasTitle = content.roles.Count > 0 ? 1 : 0;
                        if (hasTitle > 0){
                            // Title
                            strBuild.Append(Bolded(content.name) + " \n");
                            numberOfLines++;

                            // Generate space about title
                            for (int space = 0; space < linesAfterTitle; space++){
                                // 1 empty line
                                strBuild.Append("\u2007 \n");
                                numberOfLines++;
                            }
                        }

                        for (int j = hasTitle; j < content.roles.Count; j++)
                        {
                            strBuild.Append(content.roles[j]);
                            strBuild.Append("\n");
                            numberOfLines++;
                        }
                        
                    }
                    break;
            }
            
        }
        // The count is used only for this log line.
        Debug.Log("Number of lines: " + numberOfLines);
        // Initalize credits
        return strBuild.ToString();
    }

    public string Bolded(string s)
    {
        return "<b>" + s +"</b>";
    }

    /// <summary>
    /// Sums the glyph widths of every character found in the font's lookup table, including the
    /// letters of the &lt;b&gt; tags since callers pass Bolded text; characters not found add
    /// nothing. Dividing by 100 and negating turns, e.g., a total width of 2500 into
    /// "&lt;pos=-25%&gt;".
    /// </summary>
    public float GetLeftColumnPos(string word){
        float adv = 0;
        foreach (char letter in word){
            if (textObj.font.characterLookupTable.TryGetValue(letter, out TMP_Character character)){
                adv += character.glyph.metrics.width;
            }
        }
        return -(adv / 100f);
    }
};
