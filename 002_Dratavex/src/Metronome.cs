/*
 * Click track started from outside. Run schedules the first click at a DSP start time, and the
 * audio thread then mixes a decaying sine blip per beat into the source's output. This continues
 * until Stop, and only while the tweak flag allows it.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class Metronome : MonoBehaviour {
	public double bpm = 100.0;
	public float gain = 0.5f;
	public int signatureHi = 4;
	public int signatureLo = 4;
	[field: SerializeField] public bool Running { get; private set; }

	private double nextTick;
	private double sampleRate;
	private int accent;
	private float amp;
	private float phase;

	void Start() {
	}

	public void Run(double startTime) {
		Debug.Log("metronome run");
		if (Running) {
			Debug.LogError("Metronome already running!");
			return;
		}

		// Starting at signatureHi makes the first tick wrap to 1, so the opening click is an
		// accented downbeat at double level.
		accent = signatureHi;
		sampleRate = AudioSettings.outputSampleRate;
		nextTick = startTime * sampleRate;
		Running = true;
	}

	public void Stop() {
		Running = false;
	}

	void OnAudioFilterRead(float[] data, int channels) {
		if (!Running || !BeatCatcherTweaks.MetronomeEnabled) {
			return;
		}

		double samplesPerTick = sampleRate * 60.0 / bpm * 4.0 / signatureLo;
		double sample = AudioSettings.dspTime * sampleRate;

		int dataLen = data.Length / channels;

		int n = 0;
		while (n < dataLen) {
			float y = gain * amp * Mathf.Sin(phase);

			for (int i = 0; i < channels; i++) {
				data[n * channels + i] += y;
			}

			while (sample + n >= nextTick) {
				nextTick += samplesPerTick;
				amp = 1.0f;
				if (++accent > signatureHi) {
					accent = 1;
					amp *= 2.0f;
				}
			}

			// Pitch follows amp, because phase steps 0.3 rad per sample at level 1 (0.6 on a
			// downbeat). The step shrinks as amp decays by 0.7% per sample, which halves it in
			// about 100 samples.
			phase += amp * 0.3f;
			amp *= 0.993f;

			n++;
		}
	}
}
