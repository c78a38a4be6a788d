/*
 * Scrolls the main texture of the shared material along one axis, even in edit mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ScrollTexture : MonoBehaviour
{
	public bool scrollHorizontally = true;
	public float scrollSpeed = 1;
    private Material myMat;
    void Update()
    {
        if (!myMat)
        {
            myMat = GetComponent<MeshRenderer>().sharedMaterial;
        }

        // Time snaps to 1/24 s steps, e.g. time 1.05 and speed 2 give floor(25.2)=25, then
        // 25/24*2≈2.083, wrapped by %1 to ≈0.083.
        float offset = (Mathf.Floor(GameTime.time * 24) / 24 * scrollSpeed) % 1;
		Vector2 textureOffset = new Vector2(0, 0);
		if (scrollHorizontally)
		{
			textureOffset.x = offset;
		}
		else
		{
			textureOffset.y = offset;
		}
		myMat.SetTextureOffset("_MainTex", textureOffset);
        
    }
}
