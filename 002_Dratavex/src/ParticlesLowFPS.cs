/*
 * Advances its particle system in 24 fps steps, in edit mode too, simulating all the elapsed steps
 * whenever the step count changes.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ParticlesLowFPS : MonoBehaviour
{
    ParticleSystem myParticles;
    int lastUpdate;

    float startTime;

    private void OnEnable ()
    {
        startTime = GameTime.time;
        // Starting at -1 makes the first Update simulate one 1/24-second step.
        lastUpdate = -1;
    }

    private void Update ()
    {
        if (!myParticles)
            myParticles = GetComponent<ParticleSystem>();

        int currentFrame = Mathf.FloorToInt((GameTime.time - startTime) * 24);
        if (currentFrame != lastUpdate)
        {
            myParticles.Simulate((currentFrame - lastUpdate) / 24f, false, false, false);
            lastUpdate = currentFrame;
        }
    }
}
