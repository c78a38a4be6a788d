/*
 * Plain data component that holds a blur distance and an intensity from zero to one.
 */
using UnityEngine;

public class WholeSceneAnimeBlur : MonoBehaviour
{
    public float distance;
    [Range(0, 1)]
    public float intensity;
}
