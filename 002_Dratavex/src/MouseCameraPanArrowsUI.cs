using UnityEngine;

/// <summary>
/// The arrows shown at the screen edges while the mouse pans the camera in the people-watching
/// minigame.
/// </summary>
public class MouseCameraPanArrowsUI : MonoBehaviour
{
}
