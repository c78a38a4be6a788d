/*
 * Walks the active scene's hierarchy depth-first, parent before children, and runs an action on
 * every object that passes a predicate. It also provides two ready-made predicates.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

public class SpriteCrawlUtil
{
    public static GameObject[] GetChildrenAsList(GameObject parent)
    {
        int childCount = parent.transform.childCount;
        
        GameObject[] kiddos = new GameObject[childCount];

        for (int i = 0; i < childCount; i++) {
            kiddos[i] = parent.transform.GetChild(i).gameObject;
        }

        return kiddos;
    }

    /// <summary>
    /// Recursion goes as deep as the hierarchy. Each child's subtree is visited even when the child
    /// itself fails the qualifier.
    /// </summary>
    public static void CrawlChildren(GameObject[] children, Predicate<GameObject> qualifier, Action<GameObject> thenDo) {
        foreach (GameObject child in children) {
            if (qualifier(child)) {
                thenDo(child);
            }

            CrawlChildren(GetChildrenAsList(child), qualifier, thenDo);
        }
    }

    public static void CrawlScene(Predicate<GameObject> qualifier, Action<GameObject> thenDo) {
        CrawlChildren(GetSceneRoots(), qualifier, thenDo);
    }

    public static GameObject[] GetSceneRoots()
    {
        // Only the active scene is crawled. Objects in other loaded scenes are never visited.
        Scene scene = SceneManager.GetActiveScene();
        return scene.GetRootGameObjects();
    }

    public static bool Q_IsSpriteOrMask(GameObject spriteGO) {
        // Relies on Unity's implicit bool conversion of components, which is true when the
        // component exists.
        return spriteGO.GetComponent<SpriteRenderer>() || spriteGO.GetComponent<SpriteMask>();
    }

    public static bool Q_AlwaysYes(GameObject spriteGO) {
        return true;
    }
}
