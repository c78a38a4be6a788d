/*
 * Walks the GameObject hierarchy depth-first, visiting each object before its children, from a
 * given parent or from every root of the active scene, and builds slash-separated paths for
 * logging. The crawl functions recurse through GetChildrenAsList.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace Dratavex
{
    public static class Gobs
    {
        /// <summary>
        /// Direct children only, in sibling order.
        /// </summary>
        public static GameObject[] GetChildrenAsList(GameObject parent)
        {
            int numChildren = parent.transform.childCount;
            GameObject[] children = new GameObject[numChildren];
            for (int i = 0; i < numChildren; i++)
            {
                children[i] = parent.transform.GetChild(i).gameObject;
            }
            return children;
        }

        public static void CrawlParentAndChildren(GameObject parent, Action<GameObject> perGameObjectFunc)
        {
            CrawlChildren(new GameObject[] { parent }, perGameObjectFunc);
        }

        public static void CrawlChildren(GameObject[] children, Action<GameObject> perGameObjectFunc)
        {
            foreach (GameObject go in children)
            {
                perGameObjectFunc(go);
                // Children are listed after the callback runs, so children it adds or removes
                // change what is visited.
                CrawlChildren(GetChildrenAsList(go), perGameObjectFunc);
            }
        }

        public static GameObject[] GetSceneRoots()
        {
            return SceneManager.GetActiveScene().GetRootGameObjects();
        }

        public static void CrawlScene(Action<GameObject> perGameObjectFunc)
        {
            CrawlChildren(GetSceneRoots(), perGameObjectFunc);
        }

        public static string FullPath(GameObject go)
        {
            // Joins names from the root down, for example "Root/Panel/Button".
            return go.transform.parent == null
                ? go.name
                : FullPath(go.transform.parent.gameObject) + "/" + go.name;
        }

        public static void DumpEntireHierarchy()
        {
            string wholeHierarchyStr = "";
            CrawlScene(curGo => wholeHierarchyStr += FullPath(curGo) + "\n");
            Debug.Log(wholeHierarchyStr);
        }

        public static void EditorSafeDestroy(UnityEngine.Object obj)
        {
            // Destroy is deferred and meant for play mode; in edit mode DestroyImmediate is used
            // instead.
            if (Application.isPlaying)
                UnityEngine.Object.Destroy(obj);
            else
                UnityEngine.Object.DestroyImmediate(obj);
        }
    }
}
