/*
 * Pause-aware clock: time advances by Time.deltaTime only on unpaused frames, deltaTime reads 0
 * while paused, and the nested WaitForSeconds yields until time reaches its end.
 */
using UnityEngine;

public class GameTime : MonoBehaviour
{
    public static float time;

    public static float deltaTime
    {
        get
        {
            if (!Mgr_PlayState.IsPaused())
                return Time.deltaTime;
            else
                return 0.0f;
        }
    }

    static bool init = false;

    private void Awake()
    {
        // Because the flag is static, only the first instance's Awake resets time to 0.
        if (init)
            return;

        init = true;
        time = 0.0f;
    }

    private void Update()
    {
        if (Mgr_PlayState.IsPaused())
            return;

        time += Time.deltaTime;
    }

    public class WaitForSeconds : CustomYieldInstruction
    {
        float endTime;

        public override bool keepWaiting
        {
            get
            {
                return GameTime.time < endTime;
            }
        }

        public WaitForSeconds(float seconds)
        {
            endTime = GameTime.time + seconds;
        }
    }
}
