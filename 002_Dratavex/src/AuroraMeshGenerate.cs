/*
 * Builds a ribbon mesh, one quad per pair of neighbouring particles in a ring buffer, and the job
 * system runs one Execute per quad in parallel. Execute for index n reads the particle n places
 * after oldestParticle and the one after it. It writes four vertices starting at n*4 and six
 * indices starting at n*6. Because these ranges never overlap between indices, the parallel-for
 * write restriction can be turned off. The fade factors go into uv.y of the top vertices, and
 * ColorForLifetime brightens the colour of freshly spawned particles.
 */
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

[BurstCompile]
public struct AuroraMeshGenerate : IJobParallelFor {
	[NativeDisableParallelForRestriction]
	public NativeArray<AuroraVFX.Vertex> vertices;
	[NativeDisableParallelForRestriction]
	public NativeArray<uint> indices;
	[ReadOnly]
	public NativeArray<AuroraVFX.AuroraParticle> particles;

	public int oldestParticle;
	public int maxParticles;
	public float maxLifetime;
	public float driftRate;

	public void Execute(int index) {
		int i = index * 4;
		int ii = index * 6;
		
		// Both reads wrap around the buffer, for example oldestParticle 98, maxParticles 100 and
		// index 3 read slots 1 and 2.
		AuroraVFX.AuroraParticle p = particles[(oldestParticle + index) % maxParticles];
		AuroraVFX.AuroraParticle p2 = particles[(oldestParticle + index + 1) % maxParticles];

		// life is the remaining time. startFade reaches 1 once maxLifetime minus life is at least
		// 0.5, and endFade falls to 0 over the last 1 of life. For example, maxLifetime 5 and life
		// 4.8 give startFade 0.4, and life 0.25 gives endFade 0.25.
		float life = (p.lifetime - p.time);
		float startFade = Mathf.Clamp01((maxLifetime - life) / 0.5f);
		float endFade = Mathf.Clamp01(life / 1f);

		float pPos = p.position;
		float pPos2 = p2.position;

		// The particle's 2D top and bottom points map to y and z, and both share the particle's
		// position as x.
		Vector3 blTop = new() { x = pPos, y = p.top.x, z = p.top.y };
		Vector3 brTop = new() { x = pPos2, y = p2.top.x, z = p2.top.y };
		Vector3 blBottom = new() { x = pPos, y = p.bottom.x, z = p.bottom.y };
		Vector3 brBottom = new() { x = pPos2, y = p2.bottom.x, z = p2.bottom.y };

		// All four corners rise by driftRate times elapsed time.
		Vector3 offset = new() { y = driftRate * p.time };
		blTop += offset;
		brTop += offset;
		blBottom += offset;
		brBottom += offset;

		// Top colours are scaled by the top's height clamped to 0..1, so top edges at or below y 0
		// turn black. Bottom vertices keep a fixed darker tint and uv.y 1.
		vertices[i + 0] = new() { pos = blTop, uv = new() { x = 0, y = (startFade * endFade) }, col = ColorForLifetime(life) * new Vector4(0.125f, 0.5f, 0.225f, 1f) * Mathf.Clamp01(blTop.y) };
		vertices[i + 1] = new() { pos = brTop, uv = new() { x = 1, y = (startFade * endFade) }, col = ColorForLifetime(life) * new Vector4(0.125f, 0.5f, 0.225f, 1f) * Mathf.Clamp01(brTop.y) };
		vertices[i + 2] = new() { pos = blBottom, uv = new() { x = 0, y = 1 }, col = ColorForLifetime(life) * new Vector4(0.075f, 0.1f, 0.125f, 1f) };
		vertices[i + 3] = new() { pos = brBottom, uv = new() { x = 1, y = 1 }, col = ColorForLifetime(life) * new Vector4(0.075f, 0.1f, 0.125f, 1f) };

		// The two triangles 3-1-0 and 2-3-0 together cover the quad.
		indices[ii + 0] = (uint)i + 3;
		indices[ii + 1] = (uint)i + 1;
		indices[ii + 2] = (uint)i + 0;
		indices[ii + 3] = (uint)i + 2;
		indices[ii + 4] = (uint)i + 3;
		indices[ii + 5] = (uint)i + 0;
	}

	public float ColorForLifetime(float lifetime) {
		// Returns 0 until life exceeds maxLifetime minus 0.5, then rises to 1 at life equal to
		// maxLifetime, curved by the 0.675 power. For example, maxLifetime 5 and life 4.75 give
		// 0.5^0.675, about 0.63.
		return Mathf.Pow(Mathf.Clamp01((lifetime - (maxLifetime - 0.5f)) / 0.5f), 0.675f);
	}
}
