/*
 * Exposes the tuning values of a cutout particle shader as ShaderProperty fields. Each maps to a
 * prefixed, capitalized shader name, for example randomSeed becomes _RandomSeed. A change seen in
 * LateUpdate triggers reassignAllProps. ExecuteInEditMode lets edits show outside play mode.
 */
using UnityEngine;

[ExecuteInEditMode]
public class CutoutParticleController : ShaderParticles {
	[ShaderProperty]
	public float randomSeed = 0;
    [ShaderProperty]
    public int cutoutMode = 0;

    [ShaderProperty]
	public float colorParticleSize = 30;

	[ShaderProperty]
	public float cutoutParticleSizeHigh = 30;

	[ShaderProperty]
	public float cutoutParticleSizeLow = 10;

	[ShaderProperty]
	public float lifetimeDuration = 3f;
	[ShaderProperty]
	public float lifetimeDistance = 300f;

	[ShaderProperty]
	public float colorStartRange = 5;
	[ShaderProperty]
	public float colorEndRange = 15;

	[ShaderProperty]
	public float cutoutStartRange = 10;
	[ShaderProperty]
	public float cutoutEndRange = 10;
	[ShaderProperty]
	public float cutoutStartOffset = 15;

	[ShaderProperty]
	public float cutoutWiggleStrength = 10;
	[ShaderProperty]
	public float cutoutWiggleSpeed = .5f;
}
