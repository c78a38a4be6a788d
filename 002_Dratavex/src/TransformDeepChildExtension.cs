/*
 * Finds the first descendant with a given name, checking each child before that child's own
 * subtree, and returns null when none matches; the parent itself is never compared.
 */
using UnityEngine;

public static class TransformDeepChildExtension
{
    //Depth-first search
    public static Transform FindDeepChild(this Transform aParent, string aName)
    {
        foreach (Transform child in aParent)
        {
            if (child.name == aName)
                return child;
            var result = child.FindDeepChild(aName);
            if (result != null)
                return result;
        }
        return null;
    }
}
