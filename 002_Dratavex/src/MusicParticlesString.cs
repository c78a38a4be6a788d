/*
 * Exposes a progress value and a fail color as shader fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicParticlesString : AutoMPB {
	[ShaderProperty]
	public float totalFrac;
	
	[ShaderProperty]
	public Color failColor;
}
