using UnityEngine;
using UnityEngine.Timeline;

#if UNITY_EDITOR
using UnityEditor;
#endif

[TrackColor(1f, 1f, 0f)]
[TrackClipType(typeof(CKnotCameraClip))]
public class CKnotCameraTrack : ClipAwareTrack<CKnotCameraMixerBehaviour, CKnotCameraBehaviour, CKnotCameraClip>
{
}
