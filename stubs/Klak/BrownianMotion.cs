// Stand-in for Klak's BrownianMotion component (keijiro's Klak, namespace Klak.Motion): moves its
// transform's local position around where it started by smooth fractal noise, scaled by
// positionAmplitude and the per-axis position scale.
using UnityEngine;

namespace Klak.Motion
{
    public class BrownianMotion : MonoBehaviour
    {
        public bool enablePositionNoise = true;
        public float positionAmplitude = 0.5f;

        private float positionFrequency = 0.2f;
        private int positionFractalLevel = 3;
        private Vector3 positionScale = Vector3.one;

        private Vector3 initialPosition;
        private readonly float[] timeOffsets = new float[3];

        public void SetPositionScale(float x, float y, float z)
        {
            positionScale = new Vector3(x, y, z);
        }

        void Start()
        {
            initialPosition = transform.localPosition;
            // Each axis reads the noise at its own point, so the axes move independently.
            for (int i = 0; i < 3; i++) timeOffsets[i] = Random.Range(-1000f, 1000f);
        }

        void Update()
        {
            float dt = Time.deltaTime;
            for (int i = 0; i < 3; i++) timeOffsets[i] += positionFrequency * dt;

            if (!enablePositionNoise) return;

            var n = new Vector3(
                Fbm(timeOffsets[0], positionFractalLevel),
                Fbm(timeOffsets[1], positionFractalLevel),
                Fbm(timeOffsets[2], positionFractalLevel));
            n = Vector3.Scale(n, positionScale) * positionAmplitude;
            transform.localPosition = initialPosition + n;
        }

        // Fractal sum of 1D gradient noise: each octave doubles the frequency and halves the weight.
        private static float Fbm(float x, int octaves)
        {
            float sum = 0f, weight = 1f;
            for (int i = 0; i < octaves; i++)
            {
                sum += weight * Noise(x);
                x *= 2f;
                weight *= 0.5f;
            }
            return sum;
        }

        // 1D gradient noise in about -1..1: random slopes at integer points, smoothly blended.
        private static float Noise(float x)
        {
            int i0 = Mathf.FloorToInt(x);
            float f = x - i0;
            float g0 = Gradient(i0), g1 = Gradient(i0 + 1);
            float u = f * f * f * (f * (f * 6f - 15f) + 10f);
            return 2f * Mathf.Lerp(g0 * f, g1 * (f - 1f), u);
        }

        private static float Gradient(int i)
        {
            unchecked
            {
                uint h = (uint)i * 0x9E3779B1u;
                h ^= h >> 15;
                h *= 0x85EBCA77u;
                h ^= h >> 13;
                return (h & 0xFFFF) / 32767.5f - 1f;
            }
        }
    }
}
