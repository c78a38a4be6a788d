/*
 * Clip data for the CKnot camera track. Each clip stores a side and a zoom level that
 * CKnotCameraMixerBehaviour turns into a camera tween.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Timeline;

	[Serializable]
	public class CKnotCameraBehaviour : ClipAwareBehaviour
	{
        public CKnotCameraMixerBehaviour.CKnotCameraSide cameraSide;
        public CKnotCameraMixerBehaviour.CKnotCameraZoomLevel cameraZoomLevel;

    }

	[Serializable]
	public class CKnotCameraClip : ClipAwareClip<CKnotCameraBehaviour>
	{
		public override ClipCaps clipCaps
		{
			get { return ClipCaps.None; }
		}
	}
