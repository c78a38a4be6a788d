/*
 * Paged tutorial overlay. Update slides a fractional page position toward the requested page and
 * derives each page's alpha and offset from it. Stick input turns pages only after the fade-in
 * finishes, and the buttons follow the requested page. FinishTutorial fades the group out, then
 * raises onTutorialFinished.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

[AddComponentMenu("Tutorials/Tutorial")]
[RequireComponent(typeof(CanvasGroup))]
public class Tutorial : MonoBehaviour {

    #region Inspector

    [Header("Input")]
    [SerializeField][RewiredAction] private int actionUIHorizontal;
    [SerializeField][RewiredAction] private int actionContinue;

    [Header("Refs")]
    [SerializeField] private CanvasGroup leftButton;
    [SerializeField] private CanvasGroup rightButton;
    [SerializeField] private CanvasGroup continueButton;
    [SerializeField] private CanvasGroup canvasGroup;
    [SerializeField] private List<CanvasGroup> pages = new List<CanvasGroup>();

    [Header("Tweaks")]
    [SerializeField] private float positionOffset = 30;
    [SerializeField] private float transitionSpeed = 1f;
    [SerializeField] private float fadeInTime = 1f;

    #endregion

    #region Public

    public delegate void OnTutorialFinished();
    public OnTutorialFinished onTutorialFinished;

    public bool isEnabled {
        get { return _isEnabled; }
    }

    #endregion

    #region Private Variables

    /// <summary>
    /// The fractional page being shown; starting at -1 makes page 0 animate in from below on the
    /// first frames.
    /// </summary>
    private float _currentPageT = -1;
    private int _desiredPageIndex;

    private bool _isEnabled;
    private bool _returnedInputToNeutral;
    private float threshold = 0.6f;
    /// <summary>
    /// Axis state for this frame and the last; comparing the two turns a held stick into a single
    /// page turn.
    /// </summary>
    private bool clickedNext, clickedPrev, prevClickedNext, prevClickedPrev;

    #endregion

    #region Unity Lifecycle

    void Awake() {
        if (pages.Count == 0) {
            Debug.LogError($"<b>{nameof(Tutorial)}:</b> No pages defined for tutorial {this.gameObject.name}.");
            return;
        }
    }

    void OnEnable() {
        RefreshUIButtons();
    }

    /// <summary>
    /// Each frame, the fractional page moves transitionSpeed × deltaTime of the remaining gap, so
    /// the transition eases out and runs while the two values differ.
    /// </summary>
    void Update() {
        // Transition Stuff
        if (_currentPageT != _desiredPageIndex) {
            // transition between index
            _currentPageT = Mathf.Lerp(_currentPageT, _desiredPageIndex, transitionSpeed * Time.deltaTime);

            // update alpha and position of pages
            for (int i = 0; i < pages.Count; i++) {
                // Each page's distance from the fractional position, clamped to one page. At
                // position 0.3 with positionOffset 30, page 0 gets alpha 0.7 and x 9, and page 1
                // gets alpha 0.3 and x -21.
                var pageOffset = Mathf.Clamp(_currentPageT - i, -1, 1);
                pages[i].alpha = 1 - Mathf.Abs(pageOffset);
                if (_currentPageT < 0 || _currentPageT >= pages.Count) {
                    // if we're outside the page range, offset vertically
                    (pages[i].transform as RectTransform).anchoredPosition =
                        new Vector2(0, pageOffset * positionOffset);
                } else {
                    // otherwise, just horizontal lerp is fine
                    (pages[i].transform as RectTransform).anchoredPosition =
                        new Vector2(pageOffset * positionOffset, 0);
                }
            }
        }

        // Last frame's state is saved before navigation is read, so a page turns only on the frame
        // the stick first crosses the threshold.
        prevClickedNext = clickedNext;
        prevClickedPrev = clickedPrev;

        // Page transitions still animate while input is off, such as during the fade-in.
        if (!isEnabled) return;
        

        if (_desiredPageIndex >= 0 && _desiredPageIndex < pages.Count) {
            UpdateNavigation();
            if (clickedNext && !prevClickedNext) {
                NextPage();
            } else if (clickedPrev && !prevClickedPrev) {
                PreviousPage();
            }
        }
    }

    /// <summary>
    /// A push counts once it passes 0.6 in either direction and is released when it returns to 0.6
    /// or below, so holding at 0.7 turns exactly one page.
    /// </summary>
    private void UpdateNavigation() {
        var player = Scr_InputMaster.Instance.Player;
        if (clickedNext) {
            if (player.GetAxis(actionUIHorizontal) <= threshold) {
                clickedNext = false;
            }
        } else {
            if (player.GetAxis(actionUIHorizontal) > threshold) {
                clickedNext = true;
            }
        }

        if (clickedPrev) {
            if (player.GetAxis(actionUIHorizontal) >= -threshold) {
                clickedPrev = false;
            }
        } else {
            if (player.GetAxis(actionUIHorizontal) < -threshold) {
                clickedPrev = true;
            }
        }
    }

    #endregion

    #region Public Interface

    public void NextPage() {
        if (_desiredPageIndex + 1 < pages.Count) {
            SetPageIndex(_desiredPageIndex + 1);
        }
    }

    public void PreviousPage() {
        if (_desiredPageIndex - 1 >= 0) {
            SetPageIndex(_desiredPageIndex - 1);
        }
    }

    public void SetPageIndex(int index) {
        if (index < 0 || index >= pages.Count) return;

        _desiredPageIndex = index;

        RefreshUIButtons();
    }

    #endregion

    #region Helper Functions

    /// <summary>
    /// Continue shows only on the last page, the right arrow on any earlier page, and the left
    /// arrow on any page after the first.
    /// </summary>
    private void RefreshUIButtons() {
        if (pages.Count == 1) {
            // with a single page, we don't need these buttons ever
            leftButton.gameObject.SetActive(false);
            rightButton.gameObject.SetActive(false);
        }

        // Set up button visibility
        continueButton.gameObject.SetActive(_desiredPageIndex == pages.Count - 1);
        rightButton.gameObject.SetActive(_desiredPageIndex < pages.Count - 1);
        leftButton.gameObject.SetActive(_desiredPageIndex > 0);
    }

    #endregion

    #region Animations

    public void FinishTutorial() {
        StartCoroutine(Coroutine_FadeOutAndEnd());
    }

    public void FadeIn() {
        StartCoroutine(Coroutine_FadeIn());
    }

    /// <summary>
    /// Input is turned on only after the fade completes.
    /// </summary>
    IEnumerator Coroutine_FadeIn() {
        var t = 0f;
        while (t < fadeInTime) {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, t / fadeInTime);
            yield return null;
        }
        _isEnabled = true;
    }

    IEnumerator Coroutine_FadeOutAndEnd() {
        // Input stops before the fade-out begins, and the fade-out uses the same fadeInTime.
        _isEnabled = false;
        var t = 0f;
        while (t < fadeInTime) {
            t += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(1f, 0f, t / fadeInTime);
            yield return null;
        }
        onTutorialFinished?.Invoke();
    }

    #endregion
}
