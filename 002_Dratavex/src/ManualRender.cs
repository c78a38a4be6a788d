/*
 * Draws the mesh immediately in OnRenderObject with pass 0 of its material, and only when SetPass
 * succeeds.
 */
using UnityEngine;

public class ManualRender : MonoBehaviour
{
	private void OnRenderObject()
	{
		if ( GetComponent<Renderer>().material.SetPass(0) )
			Graphics.DrawMeshNow(
				GetComponent<MeshFilter>().mesh,
				transform.localToWorldMatrix);
	}
}
