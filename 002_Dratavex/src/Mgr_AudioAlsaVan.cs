/*
 * Holds state for assembling audio from AlsaVan containers with two Burst jobs. The first takes
 * per-clip sample offsets, source samples and a randomize flag with seed, and writes sample offset
 * indices and an output length. The second reads those indices and offsets with the source samples
 * and writes the output samples. Queued container ids and per-id queues of sample arrays track
 * what waits to play.
 */
using System.Collections.Generic;
using Unity.Burst;
using Unity.Collections;
using Unity.Jobs;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Mgr_AudioAlsaVan : UnityEngine.MonoBehaviour
{
	[BurstCompile]
	public struct GetAudioDataLengthAndClipIndiciesJob : IJob
	{
		[ReadOnly]
		public NativeArray<int> clipSampleOffsets;

		[ReadOnly]
		public bool randomize;

		[ReadOnly]
		public uint seed;

		[ReadOnly]
		public NativeArray<float> inAudioData;

		[ReadOnly]
		public int numberOfClipsInContainer;

		/// <summary>
		/// Has neither ReadOnly nor WriteOnly, so the job may both read and write it.
		/// </summary>
		public NativeArray<int> sampleOffsetIndices;

		[WriteOnly]
		public NativeArray<int> outAudioDataLength;

		public void Execute()
		{
		}
	}

	[BurstCompile]
	public struct ConstructAudioDataJob : IJob
	{
		[ReadOnly]
		public NativeArray<int> clipSampleOffsets;

		[ReadOnly]
		public NativeArray<int> sampleOffsetIndices;

		[ReadOnly]
		public NativeArray<float> inAudioData;

		[WriteOnly]
		public NativeArray<float> outAudioData;

		public void Execute()
		{
		}
	}

	public static Mgr_AudioAlsaVan _instance;

	[SerializeField]
	public AudioSource _audioSource;

	public AudioClip _audioClipToPlay;

	[SerializeField]
	public int _sampleRate;

	public SO_AlsaVanAudioContainer[] alsavanAudioContainers;

	public bool areAudioContainersValidated;

	public bool areAudioContainersProcessedForJobs;

	public JobHandle getAudioDataLengthAndClipIndiciesJobHandle;

	public NativeArray<int> sampleOffsetIndices;

	public NativeArray<int> outAudioDataLength;

	public JobHandle constructAudioDataJobHandle;

	public NativeArray<int> clipSampleOffsets;

	public NativeArray<float> inAudioData;

	public NativeArray<float> outAudioData;

	public bool _isJobRunning;

	public string _currentJobId;

	public Queue<string> _audioContainerIdsToProcess;

	public Dictionary<string, Queue<float[]>> _audioDataToPlay;

	public const int _audioDataToPlayQueueThreshold = 1;

	public int _audioDataToPlayMaxQueueCount;

	public int _audioDataToPlayTotalQueueCount;

	public int _currentAudioContainerIndex;

	/// <summary>
	/// Returns the static field without creating one; it is null until _instance is assigned.
	/// </summary>
	public static Mgr_AudioAlsaVan Instance
	{
		get
		{
			return _instance;
		}
	}

	public AudioClip AudioClipToPlay
	{
		get
		{
			return _audioClipToPlay;
		}
	}

	public int SampleRate
	{
		get
		{
			return _sampleRate;
		}
	}
}
