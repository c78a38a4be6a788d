/*
 * Holds the hit particles' progress, seed, success flag and three colors as shader fields; nothing
 * in this file updates them.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicParticlesHit : ShaderParticles {
	[ShaderProperty]
	public float totalFrac;
	[ShaderProperty]
	public float randomSeed = 0;

	[ShaderProperty]
	public int success;
	[ShaderProperty]
	public Color baseColor;
	[ShaderProperty]
	public Color popColor;
	[ShaderProperty]
	public Color failColor;
}
