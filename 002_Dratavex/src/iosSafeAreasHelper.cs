/*
 * Per-canvas safe-area helper state: cached canvas components, a static registry of helper
 * instances, the last seen resolution and safe area, and a reference resolution of 2048 × 2048.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Canvas))]
public class iosSafeAreasHelper : MonoBehaviour
{
    private static Camera wantedCanvasCamera;
    private Canvas canvas = null;
    private UnityEngine.UI.CanvasScaler scaler = null;
    private RectTransform rectTransform = null;
    private RectTransform safeAreaTransform = null;

    /// <summary>
    /// Static, so it is shared by every helper in the scene.
    /// </summary>
    private static List<iosSafeAreasHelper> helpers = new List<iosSafeAreasHelper>();

    private static bool screenChangeVarsInitialized = false;
    private static Vector2 lastResolution = Vector2.zero;
    private static Vector2 lastSafeArea = Vector2.zero;

    private static Vector2 wantedReferenceResolution = new Vector2(2048, 2048);
}
