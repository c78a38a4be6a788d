/*
 * Lays particles along one horizontal sine wave as t sweeps left to right. Width perspective
 * narrows the whole wave and height perspective flattens it. particlePerspective sets a
 * verticalStretch that grows from the left end to the right.
 */
using Unity.Mathematics;
using UnityEngine;

public class AuroraShapeWave : AuroraShapeBase
{
	[Tooltip("Width of the wave at its widest point in game units")]
	public float waveWidth;

	[Tooltip("Height of the wave in game units")]
	public float waveHeight;

	[Tooltip("Number of oscillations of the wave.")]
	public float waveFrequency;

	[Tooltip("Amount of random noise on particle positions. Helps break up the wave shape a bit.")]
	public float positionNoise;

	[Range(0.0f, 1.0f)]
	[Tooltip("Controls the size decrease of particles further away.")]
	public float particlePerspective;

	[Tooltip("Controls the amount of scaling of the wave shape horizontally to emulate perspective.")]
	[Range(0.0f, 1f)]
	public float widthPerspective;

	[Tooltip("Amount of nonlinear vertical squish on the wave. Emulates perspective vertically.")]
	[Range(0.0f, 1f)]
	public float heightPerspective;
	
	public override AuroraVFX.AuroraParticle NewParticle(float t, float lifeTime)
	{
		AuroraVFX.AuroraParticle result = default(AuroraVFX.AuroraParticle);
		float widthScale = 1f - widthPerspective;
		// Ranges from 0.75 at heightPerspective 0 to 1 at 1, rising fast early: 0.5 already gives
		// about 0.98.
		float heightScale = (3f + (1f - Mathf.Pow(1f - heightPerspective, 4f))) / 4f;
		Vector2 noise = UnityEngine.Random.insideUnitCircle * positionNoise;
		result.position = new Vector3(waveWidth * (t - 0.5f) * widthScale + noise.x, Mathf.Sin(t * waveFrequency * (Mathf.PI * 2f)) * waveHeight * heightScale + noise.y);
		float stretch = 1f - particlePerspective;
		// Moves stretch from 1 - particlePerspective toward 1 by t^0.2. With particlePerspective
		// 0.5 and t 0.5, t^0.2 ≈ 0.87, so stretch ≈ 0.94 before the heightScale power.
		stretch += Mathf.Pow(t, 0.2f) * (1f - stretch);
		stretch = Mathf.Pow(stretch, heightScale);
		result.color = new float3(1f, 1f, 1f);
		result.lifetime = lifeTime;
		result.size = 0f;
		result.verticalStretch = stretch * 4f;
		return result;
	}
}
