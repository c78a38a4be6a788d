/*
 * Drives a one-shot visual effect. StartAnimation copies colors into three particle animators,
 * resets their success values and records the start time. Update then advances a 0-to-1 progress
 * over duration seconds of GameTime and feeds it to each animator. When progress reaches 1,
 * animating turns off and onComplete fires once with this effect.
 */
using UnityEngine;


public class NoodlingEffect : MonoBehaviour
{
    public float duration = 1.5f;

    public float value;

    public Color baseColor = Color.white;
    public Color popColor = Color.white;
    public Color failColor = Color.white;

    public MusicParticlesHit hit;
    public MusicParticlesDonutGlow donutGlow;
    public MusicParticlesString stringAnim;

    protected float startTime;
    private bool animating;

    public System.Action<NoodlingEffect> onComplete;

    public void StartAnimation()
    {
        hit.randomSeed = Random.Range(-100f, 100f);
        hit.success = donutGlow.success = 0;
        animating = true;
        startTime = GameTime.time;

        hit.baseColor = baseColor;
        hit.popColor = popColor;
        hit.failColor = failColor;

        stringAnim.failColor = failColor;

        donutGlow.baseColor = baseColor;
        donutGlow.popColor = popColor;
        donutGlow.failColor = failColor;
    }

    private void Update()
    {
        if (animating)
        {
            // With a duration of 1.5, 0.75 seconds in gives a value of 0.5.
            value = Mathf.Clamp((GameTime.time - startTime) / duration, 0f, 1f);

            float time = 0f;
            // At exactly zero progress, time stays 0 rather than 1.
            if (value > 0f)
            {
                float frac = Mathf.InverseLerp(0f, 1f, value);
                // Range from 1 to 2
                time = Mathf.Lerp(1f, 2f, frac);
            }

            hit.totalFrac = time;
            donutGlow.totalFrac = time;
            // The string animator gets six times the offset within the 1-to-2 range. At value 0.5,
            // hit and glow get 1.5 and the string gets 3.
            stringAnim.totalFrac = (time - 1) * 6;

            if (value >= 1f)
            {
                animating = false;
                onComplete?.Invoke(this);
            }
        }
    }
}
