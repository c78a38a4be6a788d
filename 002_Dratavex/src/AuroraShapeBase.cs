/*
 * Abstract component that holds the shared particle settings: base size, size variation, vertical
 * stretch, and start and end colour multipliers. Each subclass implements NewParticle to build an
 * AuroraVFX particle from t and a lifetime.
 */
using UnityEngine;

public abstract class AuroraShapeBase : MonoBehaviour
{
    [Tooltip("Base particle size in game units")]
    public float particleSize = 1.0f;
    [Tooltip("Random variation in particle size")]
    public float particleSizeRange = 0.2f;
    [Tooltip("Vertical stretch of particles")]
    public float particleStretch = 1.2f;

    [Tooltip("Starting color multiplier")]
    public Color startColor = Color.white;
    [Tooltip("Ending color multiplier")]
    public Color endColor = Color.white;

    public abstract AuroraVFX.AuroraParticle NewParticle(float t, float lifeTime);
}
