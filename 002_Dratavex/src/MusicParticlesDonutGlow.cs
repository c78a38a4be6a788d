/*
 * Holds the donut glow shader's progress, success flag and three colors as ShaderProperty fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicParticlesDonutGlow : AutoMPB {
	[ShaderProperty]
	public float totalFrac;

	[ShaderProperty]
	public int success;
	[ShaderProperty]
	public Color baseColor;
	[ShaderProperty]
	public Color popColor;
	[ShaderProperty]
	public Color failColor;
}
