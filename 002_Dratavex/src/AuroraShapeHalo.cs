/*
 * Places each new particle on an ellipse around the origin from a parameter t in 0..1. It scales
 * the ellipse by haloSize, shrinks particles toward the bottom to fake perspective, then jitters
 * each position with circular noise.
 */
using Unity.Mathematics;
using UnityEngine;

public class AuroraShapeHalo : AuroraShapeBase
{
	[Tooltip("Radius of the circle in game units")]
	public float haloSize;

	[Tooltip("Vertical squish of the halo to simulate perspective. Higher numbers are more squished.")]
	public float haloSquish;

	[Range(0.0f, 1.0f)]
	[Tooltip("Perspective amount for particles. Higher numbers means lower particles get smaller.")]
	public float perspectiveAmount;

	[Tooltip("If checked, only the top arc of the ring will be drawn")]
	public bool arcOnly;

	[Tooltip("Amount of random noise on particle positions. Helps break up the ring shape a bit.")]
	public float positionNoise;
	
	public override AuroraVFX.AuroraParticle NewParticle(float t, float lifeTime)
	{
		AuroraVFX.AuroraParticle result = default(AuroraVFX.AuroraParticle);
		// t maps to an angle from -π to π, or from -π/2 to π/2 when arcOnly is set. Angle 0 is the
		// top, so the half range keeps cos at 0 or above, which is the upper arc.
		float angle = (t * 2f - 1f) * (arcOnly ? 0.5f : 1f) * Mathf.PI;
		float squishDivisor = haloSquish + 1f;
		// Size is 1 at the top (cos = 1) and 1 - perspectiveAmount at the bottom, so
		// perspectiveAmount 0.4 gives bottom particles size 0.6.
		float size = math.lerp(1f - perspectiveAmount, 1f, (Mathf.Cos(angle) + 1f) * 0.5f);
		result.position = new Vector3(Mathf.Sin(angle), Mathf.Cos(angle) / squishDivisor);
		result.position *= haloSize;
		result.position += (Vector3)(UnityEngine.Random.insideUnitCircle * positionNoise);
		result.color = new float3(1f, 1f, 1f);
		result.lifetime = lifeTime;
		result.size = size;
		result.verticalStretch = Mathf.PI;
		return result;
	}
}
