/*
 * Serializable pairing of a View with its Spine skeletons and an icon color, which stays gray
 * unless assigned.
 */
using System;
using Spine.Unity;
using UnityEngine;

[Serializable]
public class ViewWithSpines {
	public View View;
	public SkeletonAnimation[] Spines;
	public Color IconColor = Color.gray;
}
