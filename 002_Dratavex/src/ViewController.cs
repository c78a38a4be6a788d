using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Playables;
using UnityEngine.Timeline;
using Spine.Unity;

#if UNITY_EDITOR
using UnityEditor;
#endif

public class ViewController : MonoBehaviour {

    public enum InkVersions {
        Original,
        Views1,
        Views2
    }

    public static GameObject CurrentView;
    public static Camera CurrentShotCam { get { return CurrentView.GetComponent<View>().Cam; } }
    public static InkVersions InkVersion;

    [SerializeField]
    public List<GameObject> ViewGobs = new List<GameObject>();
    [SerializeField]
    public List<View> Views = new List<View>();

    List<Camera> cameras = new List<Camera>();


    List<View> viewsToPreload;
    HashSet<Texture2D> characterTexturesToPreload;
    public bool AreAllViewsToPreloadReady() {
        if (viewsToPreload == null) return false;

        foreach (View curView in viewsToPreload) {
            if (!curView.IsViewLoaded()) {
                return false;
            }
        }

        return true;
    }

    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.SubsystemRegistration)]
    static void OnRuntimeLoad() {
        CurrentView = null;
    }

    [ExecuteInEditMode]
    void Start () {
        
        
        RebuildViewsList();


        foreach (View curView in Views) {
            if (curView.StartEnabled == false) {
                ShotEnd(curView);
            }
        }



        // preload the first timeline-controlled shot + any views requested
        viewsToPreload = new List<View>();	// prevents other adds from ending up in a null list
        if (InkMaster.ActiveInstance && InkMaster.ActiveInstance.gameObject.scene == gameObject.scene)
        {
            PlayableDirector timeline = InkMaster.ActiveInstance.PlayableDir;
            if(!timeline.playableGraph.IsValid()) {
                timeline.RebuildGraph();
            }
            
            TimelineClip firstShotClip = null;
            foreach (TimelineClip curShotSwitch in TLTracksUtil.GetShotTrack((timeline.playableAsset as TimelineAsset), true).GetClips()) {
                if ((firstShotClip == null) || curShotSwitch.start < firstShotClip.start) {
                    firstShotClip = curShotSwitch;
                }
            }
            if(firstShotClip == null) {
                Debug.LogWarning("View Controller: No Shot Clips Found In Timeline - Unable To Preload First Shot");
            } else {
                View firstShot = (firstShotClip.asset as CAM_ShotSwitchClip).View.Resolve(timeline.playableGraph.GetResolver());
                firstShot.PreloadView();
                viewsToPreload.Add(firstShot);
            }
        }




        // check for misc ones requested
        foreach(View curView in GetComponentsInChildren<View>()) {
            if(curView.keepTexturesInMemory) {
                curView.PreloadView();
                viewsToPreload.Add(curView);
            }
        
        }




        // manage c-knot character textures a bit better
        characterTexturesToPreload = new HashSet<Texture2D>();
        foreach (SkeletonAnimation curAnim in GetComponentsInChildren<SkeletonAnimation>(true)) {
            
            // pull textures from the material we use on spine characters b/c we can't pull it from the skinned mesh renderer / vert verts
            Material spineMat = curAnim.GetComponent<MeshRenderer>().sharedMaterial;

            // helper to add a texture
            void AddTexture(string texId) {
                Texture2D curSpineTex = spineMat.GetTexture(texId) as Texture2D;
                View.LoadOrUnloadTexture(curSpineTex, true);
                characterTexturesToPreload.Add(curSpineTex);
            }

            AddTexture("_MainTex");
            AddTexture("_OutlineCol");
            AddTexture("_OutlineSDF");
        }
        Debug.Log(characterTexturesToPreload.Count + " character textures found in scene");
    }

    public void RebuildViewsList() {
        ViewGobs.Clear();
        Views.Clear();
        foreach (View curView in GetComponentsInChildren<View>()) {
            ViewGobs.Add(curView.gameObject);
            Views.Add(curView);
        }

        UpdateViewInfo();
    }

    public void UpdateViewInfo() {
        foreach (View curView in Views)
        {
            if (curView == null)
                continue;

            curView.PullInfo();
        }
    }

    /// <summary>
    /// Returns a string array containing each shot's ID#, name, and backgroudn asset name if one exists.
    /// These strings are formatted to contain no tabs spaces or inky escape characters so that they may
    /// be passed into an inky file a Variable.
    /// </summary>
    public List<string> PullShotInfoForInk()
    {
        UpdateViewInfo();

        List<string> result = new List<string>();

        foreach (View view in Views)
        {
            string toPrint = string.Format("//SHOT {0} //{1}", view.ID, view.name);

            result.Add(toPrint);

        }

        return result;
    }

    public List<string> PullViewInfoForInk() {
        UpdateViewInfo();

        List<string> result = new List<string>();

        foreach (View curView in Views) {
            if (curView == null)
                continue;

            result.Add("[" + curView.ViewID + "] " + curView.viewName);

            string shotsStr = "  shots = ";
            int i = 0;
            foreach (int shot in curView.AssociatedShots) {
                if (i != 0) {
                    shotsStr += ",";
                }
                shotsStr += shot;
                i++;
            }
            result.Add(shotsStr);
            
            if (curView.finalBackgroundAsset != null) {
                result.Add("  bg = " + curView.finalBackgroundAsset.name);
            } else {
                result.Add("  bg = null");
            }


            if (curView.isCKnot) {
                result.Add("  c-knot");
            }

            result.Add("");
            
        }

        return result;
    }

    public void ShotBegin(View shot, float newSwayDistMult = 0f, float newSwaySpdMult = 0f)
    {
        shot.currentSwayDistMult = newSwayDistMult;
        shot.currentSwaySpdMult = newSwaySpdMult;

        if (shot.Cam == null) {
            Debug.LogError("cam is null");
            return;
        }

        CurrentView = shot.gameObject;
        shot.gameObject.SetActive(true);
        ChangeCamTo(shot.Cam);
        
        if (Mgr_PlayState.InPhone()) {
            Mgr_Phone.PhoneSystem.SetPositionAndSize();
        }
    }

    public void ShotEnd(View shot)
    {
        if (Application.isPlaying)
        {
            shot.gameObject.SetActive(false);
            shot.Cam.gameObject.SetActive(false);
        }

        shot.Cam.enabled = false;
    }

    public bool ShotIsActive(View shot)
    {
        return shot.Cam.enabled;
    }

    public void ChangeShotToInstant(View shot, float newSwayDistMult = 0f, float newSwaySpdMult = 0f)
    {
        HideAllViews();
        ShotBegin(shot, newSwayDistMult, newSwaySpdMult);
    }

    public void SetViewIfNotAlready(View view, float newSwayDistMult, float newSwaySpdMult)
    {
        HideAllViews(view);			// hide all views but this one, rather than only hiding the current one (since some might still be partially visible through camera blends)

        if (CurrentView != view.gameObject || !ShotIsActive(view) || !view.gameObject.activeSelf)
            ShotBegin(view, newSwayDistMult, newSwaySpdMult);
    }

    public void ChangeCamTo(Camera targetCam)
    {
        targetCam.enabled = true;
        targetCam.gameObject.SetActive(true);
    }

    public void AddCamera(Camera cam)
    {
        // clean up first in case a camera's been deleted in between adding them
        CheckDeletedCams();
        // then add the new one
        cameras.Add(cam);
    }

    public void AddShot(GameObject shot)
    {
        // clean up first in case a shot has been deleted in between adding them
        CheckDeletedCams();
        // then add the new one
        ViewGobs.Add(shot);
    }

    public void ResetShots()
    {
        Reset();
    }

    private void Reset()
    {
        ViewGobs = new List<GameObject>();
        cameras = new List<Camera>();
        CurrentView = null;
    }

    private void CheckDeletedCams()
    {
        // clean up deleted shots first
        for (int i = 0; i < ViewGobs.Count; i++)
        {
            if (ViewGobs[i] == null)
            {
                ViewGobs.RemoveAt(i);
                i--;
            }
        }
        // then clean up deleted cams
        for (int i = 0; i < cameras.Count; i++)
        {
            if (cameras[i] == null)
            {
                cameras.RemoveAt(i);
                i--;
            }
        }
    }

    public void ScreenCapAllViews()
    {
        StartCoroutine("CapAllViews");
    }

    /// <summary>
    /// Hides all views. Intended for use in the Player Brain before scene capture.
    /// </summary>
    public void HideAllViews(View except = null)
    {
        foreach (View v in Views) {
            if(v == null || v == except) continue;
            ShotEnd(v);
        }
    }

    IEnumerator CapAllViews()
    {
        HideAllViews();

        foreach (GameObject view in ViewGobs)
        {

            ShotBegin(view.GetComponent<View>(), 0, 0);
            yield return new WaitForSeconds(0.5F);

            ScreenCapture.CaptureScreenshot(Application.dataPath + "/SCREENCAPS/" + view.gameObject.name + ".png");

            Debug.Log(Application.dataPath + "/SCREENCAPS/" + view.gameObject.name + ".png");

            yield return new WaitForSeconds(0.5F);

            ShotEnd(view.GetComponent<View>());
        }
        
    }
}
