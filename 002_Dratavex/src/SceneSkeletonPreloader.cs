/*
 * Loads the Spine skeleton assets listed for one scene, optionally with the cknot list first,
 * spread across frames. StartPreloadingFromScene collects the names and switches garbage
 * collection off. Each Update advances every name one step through Resources.LoadAsync,
 * ReadSkeletonDataAsync and CleanupAsyncJob, tracked in a payload per name. When all names report
 * loaded, the lists are cleared, collection is switched back on and loading stops. Pausing only
 * halts Update.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Scripting;
using Spine;
using Spine.Unity;

public class SceneSkeletonPreloader : MonoBehaviour
{
    public SkeletonListsSO skeletonListsSO;

    List<string> sceneKeysToLoad = new List<string>();
    List<string> skeletonsToLoad = new List<string>();
    
    Dictionary<string, AsyncSkeletonLoadPayload> asyncSkeletonLoadPayloads = new Dictionary<string, AsyncSkeletonLoadPayload>();

    bool currentlyLoading;
    bool loadingPaused;
    
    public void StartPreloadingFromScene(string startingSceneKeyToLoad, bool includeCknot)
    {
        if (!this.enabled) return;
        if (currentlyLoading) return;
        
        // Collection stays off until Update sees every skeleton loaded, including the whole time
        // preloading is paused.
        GarbageCollector.GCMode = GarbageCollector.Mode.Disabled;
        
        if(includeCknot)
            sceneKeysToLoad.Add(SkeletonListsSO.cknotKey);
        
        sceneKeysToLoad.Add(startingSceneKeyToLoad);

        foreach (string sceneKey in sceneKeysToLoad)
        {
            // The key's position in sceneSkeletonListKeys picks the entry in the parallel value
            // list, so both lists must line up.
            var actualList = skeletonListsSO.sceneSkeletonListValues[skeletonListsSO.sceneSkeletonListKeys.IndexOf(sceneKey)].myList;
            foreach (string interestingString in actualList)
            {
                skeletonsToLoad.Add(interestingString);
            }
        }
               
        currentlyLoading = true;
        loadingPaused = false;
    }

    public void PausePreloading()
    {
        loadingPaused = true;
    }

    public void ResumePreloading()
    {
        loadingPaused = false;
    }
    
    void Update()
    {
        if (loadingPaused) return;
        if (!currentlyLoading) return;

        int loadedSkeletonCount = 0; 
        for (int i = 0; i < skeletonsToLoad.Count; i++)
        {            
            string skName = skeletonsToLoad[i];
            
            // There is one payload per name. A name listed twice shares its payload and is counted
            // twice. Payloads are kept after loading, so a name loaded earlier counts at once on a
            // later preload.
            if (!asyncSkeletonLoadPayloads.ContainsKey(skName))
            {
                var payload = new AsyncSkeletonLoadPayload();
                payload.skeletonName = skName;
                payload.resourceRequest = Resources.LoadAsync<SkeletonDataAsset>(skName);
                asyncSkeletonLoadPayloads.Add(skName, payload);
            }
            else
            {
                var payload = asyncSkeletonLoadPayloads[skName];
                
                // A payload takes at most one step per frame: the data read starts once the
                // request is done, and cleanup follows once the read job finishes.
                if (payload.resourceRequest.isDone)
                {
                    if (!payload.initializedResource)
                    {
                        payload.skeletonDataAsset = (SkeletonDataAsset)payload.resourceRequest.asset;
                        payload.skeletonDataAsset.ReadSkeletonDataAsync();
                        payload.initializedResource = true;
                    }
                    else if (!payload.skeletonDataLoaded && payload.skeletonDataAsset.IsAsyncLoadJobDone())
                    {
                        payload.skeletonDataAsset.CleanupAsyncJob();
                        payload.skeletonDataLoaded = true;
                    }
                }
            }
            

            if (asyncSkeletonLoadPayloads[skName].initializedResource && asyncSkeletonLoadPayloads[skName].skeletonDataLoaded)
            {
                loadedSkeletonCount++;
            }
        }
        
        // An empty name list matches the zero count, so loading finishes on the first Update.
        if (loadedSkeletonCount == skeletonsToLoad.Count)
        {

            sceneKeysToLoad.Clear();
            skeletonsToLoad.Clear();
            GarbageCollector.GCMode = GarbageCollector.Mode.Enabled;
            currentlyLoading = false;
        }
    }

    public class AsyncSkeletonLoadPayload
    {
        public string skeletonName;
        public ResourceRequest resourceRequest;
        public SkeletonDataAsset skeletonDataAsset;
        public bool initializedResource;
        public bool skeletonDataLoaded;
    }
}
