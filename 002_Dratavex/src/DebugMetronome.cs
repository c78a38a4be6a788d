/*
 * Debug click track that starts two seconds after scene start. On each beat it mixes a decaying
 * sine blip into the AudioSource's output, doubles the level on the downbeat and logs the tick
 * with the DSP time.
 */
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class DebugMetronome : MonoBehaviour {
	public double bpm = 118.0;
	public float gain = 0.5f;
	public int signatureHi = 4;
	public int signatureLo = 4;

	private double nextTick;
	private float amp;
	private float phase;
	private double sampleRate;
	private int accent;
	private bool running;

	double lastTime;

	void Start() {
		accent = signatureHi;
		lastTime = AudioSettings.dspTime + 2.0;
		sampleRate = AudioSettings.outputSampleRate;
		nextTick = lastTime * sampleRate;
		running = true;
	}

	void OnAudioFilterRead(float[] data, int channels) {
		if (!running) {
			return;
		}

		// Samples between clicks. The 4/signatureLo factor scales the quarter-note tempo to the
		// lower time-signature value, so 48000 Hz at 118 bpm in x/4 gives about 24407 samples.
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

				Debug.Log("Tick: " + accent + "/" + signatureHi + System.String.Format(" @ {0}", AudioSettings.dspTime));
				lastTime = AudioSettings.dspTime;
			}

			phase += amp * 0.3f;
			amp *= 0.993f;

			n++;
		}
	}
}
