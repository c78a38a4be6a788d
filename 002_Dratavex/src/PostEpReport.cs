/*
 * Runs the post-episode sequence as numbered steps: flash credits, scrolling credits, photo
 * selection, the affinity report and then the end of the scene. AdvanceStep is the entry point; it
 * shows only the screen whose index equals the new step and starts that step's work. Flash and
 * scroll credits call AdvanceStep when they finish, and the photo carousel calls it after its
 * fade, reaching it through Instance. Timed steps run as coroutines, and the one held in
 * currentCoroutine is stopped whenever the step changes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using TMPro;

public class PostEpReport : MonoBehaviour
{

    /// <summary>
    /// -1 so the first AdvanceStep, from Start, lands on step 0.
    /// </summary>
    int postEpStep = -1;

    public static PostEpReport Instance;

    // Array of all the Post-Episode screens
    public RectTransform[] PostEpScreens;
    /// <summary>
    /// Seconds each flash credit stays on screen.
    /// </summary>
    public float FlashCreditWaitTime = 2f;
    public float BlankLineWaitTime = 1f;
    public float WaitTimeBetweenScreens = 1f;

    public RectTransform FlashCreditContainer;
    public TextAsset FlashCreditList;
    public GameObject FlashCreditObject;

    // Scroll Credits
    public RectTransform ScrollCreditContainer;
    public TextAsset ScrollCreditList;
    public GameObject ScrollCreditObject;
    public AnimationCurve ScrollCurve;
    /// <summary>
    /// Divides the container height in ScrollCredits to give the scroll duration in seconds.
    /// </summary>
    public float ArbitraryScrollSpeedFactor = 100f;

    /// <summary>
    /// Photo selection and scene end do not set this, so it may still hold an earlier step's
    /// coroutine.
    /// </summary>
    Coroutine currentCoroutine;

    public void Awake()
    {
        // A second copy removes only this component and leaves Instance on the first.
        if (Instance != null)
        {
            Destroy(this);
            return;
        }
        Instance = this;
    }

    public void Start()
    {
        // Affinity nodes are built before the first step; PostEpScreens needs at least four
        // entries with an AffinityReport on index 3.
        PostEpScreens[3].GetComponent<AffinityReport>().SetUpNodes();
        AdvanceStep();
    }


    /// <summary>
    /// Progress Post-Episode Steps
    /// </summary>
    public void AdvanceStep()
    {
        // Stops the old step's coroutine so it cannot call AdvanceStep a second time later.
        if (currentCoroutine != null)
        {
            StopCoroutine(currentCoroutine);
        }
        postEpStep += 1;

        // Every screen but the current step's is hidden; past the last screen none is shown.
        for (int i = 0; i < PostEpScreens.Length; i++)
        {
            if (i == postEpStep)
                PostEpScreens[i].gameObject.SetActive(true);
            else
                PostEpScreens[i].gameObject.SetActive(false);
        }

        switch (postEpStep)
        {
            case 0:         // Flash Credits
                currentCoroutine = StartCoroutine(FlashCredits());
                break;

            case 1:         // Scroll Credits
                currentCoroutine = StartCoroutine(ScrollCredits());
                break;

            case 2:         // Photo Selection
                StartPhotoSelection();
                break;

            case 3:         // Affinity Report
                StartAffinityReport();
                break;

            case 4:         // Call the Next Scene
                CallNextScene();
                break;

            // Steps past 4 only hide screens and start nothing.
            default:
                break;
        }
    }

    /// <summary>
    /// Actual Implementation of the Step
    /// </summary>
    public IEnumerator FlashCredits()
    {
        // an initial wait
        yield return new Dratavex.PausableWaitForSeconds(WaitTimeBetweenScreens);

        // Instantiate each individual line
        string[] lines = FlashCreditList.text.Split('\n');

        // Lines have the form "Role:Name,Name"; a blank line adds a BlankLineWaitTime pause
        // instead of a credit.
        foreach (string line in lines)
        {
            if (line.Trim() == "")
            {
                yield return new Dratavex.PausableWaitForSeconds(BlankLineWaitTime);
                continue;
            }
            string[] parts = line.Split(':');

            // A line with no colon or more than one is logged and skipped.
            if (parts.Length != 2)
            {
                Debug.LogError("You have an incorrect line in flash credits: " + line);
                continue;
            }

            // One credit at a time: created at the container's center, shown, then destroyed
            // before the next line.
            GameObject flashCredit = Instantiate(FlashCreditObject);
            flashCredit.transform.SetParent(FlashCreditContainer);
            flashCredit.transform.localPosition = Vector3.zero;
            flashCredit.transform.localScale = Vector3.one;

            // Parts[0] = Credit Role
            TextMeshProUGUI role = flashCredit.transform.Find("Role").GetComponent<TextMeshProUGUI>();
            role.text = parts[0];
            // Sizes the text box to the text's preferred size.
            role.GetComponent<RectTransform>().sizeDelta = role.GetPreferredValues();

            // Parts[1] = Each name that should be in the role, break it up by commas
            string[] names = parts[1].Split(',');
            // For "Role:X,Y" this builds "X\nY\n", one name per line with a trailing newline;
            // names are not trimmed, so spaces or a carriage return stay in the text.
            string nameList = "";
            foreach (string name in names)
            {
                // Add name + new line after every individual name
                nameList += name;
                nameList += "\n";
            }

            TextMeshProUGUI nameUI = flashCredit.transform.Find("Name").GetComponent<TextMeshProUGUI>();
            nameUI.text = nameList;
            nameUI.GetComponent<RectTransform>().sizeDelta = nameUI.GetPreferredValues();
                
            // Wait
            yield return new Dratavex.PausableWaitForSeconds(FlashCreditWaitTime);
                
            // destroy
            Destroy(flashCredit);
        }
        yield return new Dratavex.PausableWaitForSeconds(WaitTimeBetweenScreens);
        // Goes on to the scroll credits.
        AdvanceStep();
    }

    /// <summary>
    /// Builds the whole list below the screen, one credit per frame, then scrolls the container up
    /// by 3000 plus its own height along ScrollCurve.
    /// </summary>
    public IEnumerator ScrollCredits()
    {
        // Instantiate each individual line
        string[] lines = ScrollCreditList.text.Split('\n');

        // MOVE THIS THING OUTSIDE OF THE SCREEN
        ScrollCreditContainer.anchoredPosition = new Vector2(0, -1500);

        foreach (string line in lines)
        {
            // Blank lines add no pause here, unlike the flash credits.
            if (line.Trim() == "")
            {
                continue;
            }

            string[] parts = line.Split(':');

            if (parts.Length != 2)
            {
                Debug.LogError("You have an incorrect line in scroll credits: " + line);
                continue;
            }

            GameObject credit = Instantiate(ScrollCreditObject);

            credit.transform.SetParent(ScrollCreditContainer);
            // Appending keeps credits in file order under the container.
            credit.transform.SetAsLastSibling();
            credit.transform.localScale = Vector3.one;

            // Parts[0] = Credit Role
            TextMeshProUGUI role = credit.transform.Find("Role").GetComponent<TextMeshProUGUI>();
            role.text = parts[0];
            role.GetComponent<RectTransform>().sizeDelta = role.GetPreferredValues();

            // Parts[1] = Each name that should be in the role, break it up by commas
            string[] names = parts[1].Split(',');
            string nameList = "";
            foreach (string name in names)
            {
                // Add name + new line after every individual name
                nameList += name;
                nameList += "\n";
            }

            TextMeshProUGUI nameUI = credit.transform.Find("Name").GetComponent<TextMeshProUGUI>();
            nameUI.text = nameList;
            nameUI.GetComponent<RectTransform>().sizeDelta = nameUI.GetPreferredValues();

            yield return new WaitForEndOfFrame();
        }

        // The container height is read a frame after the last credit was added.
        yield return new WaitForEndOfFrame(); // one extra wait just to make sure this starting point is right





        // Scroll Speed
        float distanceToMove = ScrollCreditContainer.sizeDelta.y;
        // Duration grows with the list so speed stays constant: a 2000-high list at factor 100
        // scrolls for 20 seconds.
        float scrollDuration = distanceToMove / ArbitraryScrollSpeedFactor;



        // Animate!
        float time = 0;
        float evalFactor = 1 / scrollDuration;
        Vector2 startPos = ScrollCreditContainer.anchoredPosition;
        // From y -1500 to 1500 plus the height: for a height of 2000 the end is 3500 and
        // difference is 5000.
        Vector2 endPos = new Vector2(0, 1500 + distanceToMove);


        float difference = endPos.y - startPos.y;

        while (time <= scrollDuration)
        {
            // When paused, an extra frame passes before the step continues.
            if (Mgr_PlayState.IsPaused())
            {
                yield return new WaitForEndOfFrame();
            }

            float animProportion = 0;

            animProportion =
                ScrollCurve.Evaluate(time * evalFactor);
            time += Time.deltaTime;

            ScrollCreditContainer.anchoredPosition
                = new Vector2(ScrollCreditContainer.anchoredPosition.x, startPos.y + difference * animProportion);

            yield return new WaitForEndOfFrame();
        }

        // Wait Time Between Screens
        yield return new Dratavex.PausableWaitForSeconds(WaitTimeBetweenScreens);
        // Goes on to photo selection.
        AdvanceStep();
    }

    /// <summary>
    /// Actual Implementation of the Step
    /// </summary>
    public void StartPhotoSelection()
    {
        ScrollCreditContainer.gameObject.SetActive(false);
        FlashCreditContainer.gameObject.SetActive(false);
        
        // The carousel starts on its second option, index 1; this step ends when the carousel's
        // FadeAll calls AdvanceStep.
        PhotoSelectionCarousel carousel = PostEpScreens[2].GetComponentInChildren<PhotoSelectionCarousel>();
        carousel.Select(1);

    }

    /// <summary>
    /// Actual Implementation of the Step
    /// </summary>
    public void StartAffinityReport()
    {
        PostEpScreens[2].gameObject.SetActive(false);

        AffinityReport affinity = PostEpScreens[3].GetComponent<AffinityReport>();
        // Stored as currentCoroutine so a later AdvanceStep stops the reveal.
        currentCoroutine = StartCoroutine(affinity.RevealAffinityPoints());
    }

    public void CallNextScene()
    {
        // Step 4 hands control to the level flow to end this scene.
        Mgr_LevelFlow.Instance.EndThisScene();
    }

}
