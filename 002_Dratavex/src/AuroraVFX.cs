/*
 * Runs a pooled particle effect over a NativeArray used as a ring buffer. Each frame a Burst job
 * ages every slot, then the main thread spawns particles at a fixed interval, asking the sibling
 * shape component for one at a Halton-sequence t. OnEnable allocates the buffer, pre-simulates,
 * and builds one quad per particle; OnDisable frees the buffer. CreateMesh must rerun whenever
 * _maxParticles changes.
 */
using Unity.Collections;
using Unity.Burst;
using Unity.Jobs;
using Unity.Mathematics;
using UnityEngine;
using UnityEngine.Rendering;

[ExecuteAlways]
[RequireComponent(typeof(MeshRenderer), typeof(MeshFilter))]
public class AuroraVFX : MonoBehaviour
{
	[SerializeField]
	[Tooltip("The max number of simultaneous particles. You will receive a warning if this is too low.")]
	public int _maxParticles = 600;

	[SerializeField]
	[Tooltip("Total lifetime of each individual particle in seconds")]
	public float _particleLifetime = 4f;

	[SerializeField]
	[Min(0.01f)]
	[Tooltip("One particle will spawn after this many seconds have elapsed. Lower numbers equal denser particles.")]
	public float _particleSpawnTime = 0.01f;

	[SerializeField]
	[Tooltip("The number of seconds to simulate ahead of time on spawn.")]
	public float _preRollSeconds;

	[SerializeField]
	[Tooltip("The rate at which particles drift up, in game units per second.")]
	public float _particleDriftRate = 2f;

	[SerializeField]
	[Range(0.0f, 1f)]
	[Tooltip("How \"clumpy\" particles get. Low numbers will produce very uniform shapes.")]
	public float _particleJitter = 0.5f;

	public const int _particleWrapNum = 7793;

	public const int _particleOffset = 31;

	public const int _haltonBase = 17;

	public const int _haltonInterval = 7;

	public int _particleNum;

	public NativeArray<AuroraParticle> _particles;

	public int _nextParticle;

	public int _oldestParticle;

	public float _spawnTimer;

	public const int VertexAttributeCount = 3;

	public VertexAttributeDescriptor[] _vertexAttributes;

	public Mesh _mesh;

	private GameObject _meshQuad;

	public AuroraShapeBase _shapeBase;

	/// <summary>
	/// Vertex count of the mesh: four corners per particle quad, matching the index loop in
	/// CreateMesh.
	/// </summary>
	public int _totalParticles
	{
		get
		{
			return _maxParticles * 4;
		}
	}

	public int _particleBufferSize
	{
		get
		{
			return _maxParticles * 56;
		}
	}

	public AuroraShapeBase GetShapeBase()
	{
		return GetComponent<AuroraShapeBase>();
	}

	public void OnEnable()
	{
		_shapeBase = GetShapeBase();
		_particles = new NativeArray<AuroraParticle>(_maxParticles, Allocator.Persistent);
		// With lifetime 4, spawn time 0.01 and no pre-roll, this spawns about 399 particles, from
		// about 0.01 s of life left up to nearly 4, so the effect starts full.
		UpdateInternal(_particleLifetime + _preRollSeconds);
		CreateMesh();
	}

	public void OnDisable()
	{
		_particles.Dispose();
	}

	public void Update()
	{
		if (_shapeBase == null)
		{
			_shapeBase = GetShapeBase();
		}
		if (_shapeBase != null)
		{
			UpdateInternal(GameTime.deltaTime);
		}
		else
		{
			Debug.LogError("Aurora VFX component failed to initialize. Be sure to add a type of shape module (wave, halo, or line) after adding this component.");
		}
	}

	public void UpdateInternal(float deltaTime)
	{
		if (_particles.IsCreated && _shapeBase != null)
		{
			AuroraParticleUpdate auroraParticleUpdate = new AuroraParticleUpdate
			{
				deltaTime = deltaTime,
				particles = _particles
			};
			// Splits the slots evenly across cores, for example 600 on 8 cores gives batches of
			// 75, with a floor of 1.
			int batchSize = math.max(_maxParticles / SystemInfo.processorCount, 1);
			JobHandle dependsOn = auroraParticleUpdate.Schedule(_maxParticles, batchSize);
			// Complete blocks until the job finishes, so the spawn loop below can write to
			// _particles without racing the job.
			dependsOn.Complete();
			_spawnTimer += deltaTime;
			for (; _spawnTimer > _particleSpawnTime; _spawnTimer -= _particleSpawnTime)
			{
				// The second argument is how long ago this particle was due, so its lifetime
				// starts shortened by that much.
				AddParticle(HaltonSequence(_haltonBase, _particleNum), Mathf.Max(_spawnTimer - _particleSpawnTime, 0f));
				// Steps through indices 0, 7, 14, … modulo 7793. Since 7 does not divide 7793,
				// every index is visited before the cycle repeats.
				_particleNum = (_particleNum + _haltonInterval) % _particleWrapNum;
			}
		}
	}

	public void CreateMesh()
	{
		if (_meshQuad != null) Dratavex.Gobs.EditorSafeDestroy(_meshQuad);
		if (_mesh != null) Dratavex.Gobs.EditorSafeDestroy(_mesh);
		_mesh = new Mesh();
		_vertexAttributes = new VertexAttributeDescriptor[VertexAttributeCount]
		{
			new VertexAttributeDescriptor(VertexAttribute.Position, VertexAttributeFormat.Float32, 3, 0),
			new VertexAttributeDescriptor(VertexAttribute.Color, VertexAttributeFormat.Float32, 4, 0),
			new VertexAttributeDescriptor(VertexAttribute.TexCoord0, VertexAttributeFormat.Float16, 2, 0)
		};
		_mesh.SetVertexBufferParams(_totalParticles, _vertexAttributes);
		GameObject meshQuad = new GameObject("Mesh Quad");
		_meshQuad = meshQuad;
		meshQuad.transform.parent = base.gameObject.transform;
		// The helper child is hidden in the hierarchy and not saved with the scene; it also serves
		// as the renderer's probe anchor.
		meshQuad.hideFlags = HideFlags.HideAndDontSave;
		MeshFilter meshFilter = meshQuad.AddComponent<MeshFilter>();
		meshFilter.mesh = _mesh;
		int[] indices = new int[_maxParticles * 6];
		for (int i = 0; i < _maxParticles; i++)
		{
			int firstIndex = i * 6;
			int firstVertex = i * 4;
			// Two triangles per quad, (0,1,2) and (0,2,3); for particle 2 that gives
			// 8,9,10,8,10,11.
			indices[firstIndex] = firstVertex;
			indices[firstIndex + 1] = firstVertex + 1;
			indices[firstIndex + 2] = firstVertex + 2;
			indices[firstIndex + 3] = firstVertex;
			indices[firstIndex + 4] = firstVertex + 2;
			indices[firstIndex + 5] = firstVertex + 3;
		}
		_mesh.SetIndices(indices, MeshTopology.Triangles, 0);
		_mesh.SetIndexBufferParams(_maxParticles * 6, IndexFormat.UInt32);
		_mesh.MarkDynamic();
		GetComponent<MeshFilter>().mesh = _mesh;
		if (GetComponent<MeshRenderer>() == null)
		{
			Debug.LogError("AuroraVFX needs to have a material with a particle shader attached.");
		}
		GetComponent<MeshRenderer>().probeAnchor = meshQuad.transform;
	}

	public void AddParticle(float t, float addedTime = 0f)
	{
		// Writes into the next ring slot, overwriting whatever is there once the buffer has
		// wrapped.
		_particles[_nextParticle] = _shapeBase.NewParticle(t, _particleLifetime - addedTime);
		_nextParticle = (_nextParticle + 1) % _maxParticles;
	}

	public void GrowParticleBuffer()
	{
		// The old buffer is kept until its contents are copied to the same indices of the doubled
		// buffer, then freed.
		NativeArray<AuroraParticle> particles = _particles;
		_maxParticles *= 2;
		_particles = new NativeArray<AuroraParticle>(_maxParticles, Allocator.Persistent);
		CreateMesh();
		for (int i = 0; i < particles.Length; i++)
		{
			_particles[i] = particles[i];
		}
		particles.Dispose();
	}

	public float HaltonSequence(int sequenceBase, int index)
	{
		float result = 0f;
		float fraction = 1f / sequenceBase;
		// Radical inverse of index + 1 in the given base, so index 0 yields 1/17 rather than 0,
		// and index 16 (17 is "10" in base 17) yields 1/289.
		int remaining = index + 1;
		while (remaining > 0)
		{
			result += fraction * (remaining % sequenceBase);
			remaining /= sequenceBase;
			fraction /= sequenceBase;
		}
		return result;
	}

	public struct AuroraParticle
	{
		public float3 position;
		public float3 color;
		public float lifetime;
		public float size;
		public float verticalStretch;
	}

	public struct Vertex
	{
		public float3 position;
		public float4 color;
		public half2 texCoord0;
	}
}

[BurstCompile]
public struct AuroraParticleUpdate : IJobParallelFor
{
	public NativeArray<AuroraVFX.AuroraParticle> particles;

	public float deltaTime;

	public void Execute(int index)
	{
		AuroraVFX.AuroraParticle value = particles[index];
		// The struct is copied out, so it must be written back; lifetime is not clamped and keeps
		// falling below zero.
		value.lifetime -= deltaTime;
		particles[index] = value;
	}
}
