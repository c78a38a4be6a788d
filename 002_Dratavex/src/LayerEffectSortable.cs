/*
 * An abstract MonoBehaviour base that gives components an integer sortOrder hidden from the
 * Inspector.
 */
using UnityEngine;

public abstract class LayerEffectSortable : MonoBehaviour {
    [HideInInspector]
    public int sortOrder;
}
