/*
 * Holds a camera distance for an object that must also carry a blur filter.
 */
using UnityEngine;

[RequireComponent(typeof(LayerEffectFilterBlur))]
public class LayerEffectRackFocusable : MonoBehaviour
{
    public float MetersFromCamera = 1f;
}
