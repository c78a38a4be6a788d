/*
 * Spreads particles along a straight segment centered on the origin, pointing lineAngle degrees
 * counterclockwise from +x, with circular noise and zero size.
 */
using Unity.Mathematics;
using UnityEngine;

public class AuroraShapeLine : AuroraShapeBase
{
	[Tooltip("Length of the line in game units")]
	public float lineLength;

	[Range(0.0f, 360f)]
	[Tooltip("Angle of the line in degrees")]
	public float lineAngle;

	[Tooltip("The amount of position noise of particles. Helps break up the linear appearance.")]
	public float positionNoise;
	
	public override AuroraVFX.AuroraParticle NewParticle(float t, float lifeTime)
	{
		AuroraVFX.AuroraParticle result = default(AuroraVFX.AuroraParticle);
		// (t - 0.5) * lineLength runs from -L/2 to +L/2. With lineLength 10 and t 0.25, a particle
		// lands 2.5 units back from the center along the direction.
		result.position = new Vector3(Mathf.Cos(lineAngle * (Mathf.PI / 180f)), Mathf.Sin(lineAngle * (Mathf.PI / 180f))) * ((t - 0.5f) * lineLength);
		result.position += (Vector3)(UnityEngine.Random.insideUnitCircle * positionNoise);
		result.color = new float3(1f, 1f, 1f);
		result.lifetime = lifeTime;
		result.size = 0f;
		result.verticalStretch = Mathf.PI;
		return result;
	}
}
