using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic; //for lists

/// <summary>
/// Timeline bar with a current width and a furthest-reached width, plus affinity markers dropped
/// where affinity changed.
/// </summary>
public class ProgressBar : MonoBehaviour {
    public static ProgressBar Instance;

	private float currentPercent;
	private float furthestPointPercent;

	private float startX;
	private float endX;

	private float width;

	private double timelineEnd;
	private double timelineStart;

	public float lerpSpeed = 0.1f;
	public Image currentImg;
	public Image furthestImg;
	public float currentMinW;//width at 0%
	public float currentMaxW; //width at 100%
	public float furthestMinW;
	public float furthestMaxW;
	public RectTransform affinityTransform;
	public GameObject affintyMarkerPrefab;
    private List<AffinityMarker> affinityMarkers = new List<AffinityMarker>();   
	private bool affinityOnNextAdvance;
	private int affinityVal;
	private string affinityName;
	private bool lerping;
	private InkClipList clipList;
	
    void Awake() {
        // A second copy removes only this component and leaves Instance on the first.
        if (Instance != null) {
            Destroy (this);
            return;
        }
        Instance = this;
    }
	public void Start() {
		if (clipList == null) {
			SetUp();
		}
	}
	/// <summary>
	/// Eases each width a fixed fraction per physics step toward its target: lerpSpeed 0.1 closes
	/// 10% of the gap each step.
	/// </summary>
	void FixedUpdate() {
		//lerping
		float val = currentMinW + (currentPercent * (currentMaxW - currentMinW));
		Vector2 temp = currentImg.rectTransform.sizeDelta;
        temp.x = Mathf.Lerp(temp.x, val, lerpSpeed);
		currentImg.rectTransform.sizeDelta = temp;

		val = furthestMinW + (furthestPointPercent * (furthestMaxW - furthestMinW));
		temp = furthestImg.rectTransform.sizeDelta;
		temp.x = Mathf.Lerp(temp.x, val, lerpSpeed);
		furthestImg.rectTransform.sizeDelta = temp;
	}

	public void SetUp() {
		clipList = InkMaster.ActiveInstance.ClipList;
		// Registers itself with the clip list so it receives EndOfNextClip calls.
		clipList.ProgressBar = this;
		timelineEnd = clipList.GetEndTime();
		timelineStart = clipList.GetStartTime();
		width = gameObject.GetComponent<RectTransform>().sizeDelta.x;
		startX = -width/2;
		endX = - startX;
		// Clear out any existing markers
		affinityMarkers.Clear();

		// Subscribe to the AffinityChange event
		Mgr_InkVariables.AffinityChange += TriggerAffinityChange;
	}
	private AffinityMarker currMarker; //what prefab you're hovering over
	private float nextPercent;//the next time, in percentage relative to width
	public void EndOfNextClip(double time) { //in Ink seconds from beginning
		// Fraction of the timeline: a clip ending at 30 in a 0 to 60 span gives 0.5; equal start
		// and end divides by zero.
		nextPercent = (float)((time - timelineStart) / (timelineEnd - timelineStart));
		// Markers are placed only on new ground, never when revisiting earlier points.
		if ((nextPercent > currentPercent) && (nextPercent > furthestPointPercent)) {
			//It's a new furthest point you've been!
			furthestPointPercent = nextPercent;

			//place an affinity marker here if need be
			if (affinityOnNextAdvance) {
				// Local x measured from the bar's left edge, as the bar spans -width/2 to width/2.
				float newX = startX + (width * nextPercent);
				GameObject newPrefab = GameObject.Instantiate(affintyMarkerPrefab, new Vector3(0, 0, 0), Quaternion.identity);
                newPrefab.transform.SetParent(affinityTransform); //parent it to the bar
				newPrefab.GetComponent<RectTransform>().localPosition = new Vector3(newX, 0, 0);
				newPrefab.GetComponent<RectTransform>().localScale = Vector3.one;
                affinityOnNextAdvance = false;

                // Store the AffinityMarker component with its proportion in the list
                AffinityMarker marker = newPrefab.GetComponent<AffinityMarker>();
                marker.Setup(nextPercent, affinityName, affinityVal);
				affinityMarkers.Add(marker);
			}
		}
		currentPercent = nextPercent;

		//destroy the old one if it exists
		if (currMarker != null) {
			currMarker.Disappear();
			currMarker = null;
		}

		foreach (AffinityMarker marker in affinityMarkers) {
			// Percents are compared approximately so a revisit lands on the same float-derived
			// marker.
			if (Mathf.Approximately(marker.ClipPercent, currentPercent)) {
				currMarker = marker; //remember that
				marker.Appear(); //when appearing, it SHOWS its affinity values
				return;
			}
		}
	}
	public void TriggerAffinityChange(string name, int val) {
		// The change is stored and drawn at the next forward advance; a second change before then
		// replaces it.
		affinityOnNextAdvance = true;
		affinityName = name;
		affinityVal = val;
	}
}
