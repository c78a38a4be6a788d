/*
 * Drives a particle shader from GameTime. totalFrac runs from 0 to 3 over each 7.5-second cycle,
 * and randomSeed is redrawn when a new cycle begins.
 */
using UnityEngine;

[ExecuteInEditMode]
public class MusicParticlesDirection : ShaderParticles {
	[ShaderProperty]
	public float totalFrac;
	[ShaderProperty]
	public float randomSeed = 0;

	int debugLastCycle = -1;

	void LateUpdate () {
	
		// For example, a time of 10 gives magicTime 4, totalFrac 1 and cycle 1.
		float magicTime = GameTime.time / 2.5f;
		totalFrac = magicTime % 3;

		int newCycle = Mathf.FloorToInt(magicTime / 3);
		if(newCycle != debugLastCycle) {
			debugLastCycle = newCycle;
			randomSeed = Random.Range(-100f, 100f);
		}
	}
}
