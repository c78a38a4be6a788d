/*
 * A SpinnyCursor target whose local position and scale set its rectangle; it also carries layer
 * lists and an index.
 */
using UnityEngine;
using Dratavex;
using UnityEngine.Serialization;

public class CursorHitzone : MonoBehaviour {
	public LayerEffectOutlineContributor[] showLayers;

	public LayerEffectOutlineContributor[] hideLayers;

	[FormerlySerializedAs("npcIndex")] public int dataIndex;
}
