/*
 * A yield instruction that waits a number of seconds on GameTime.time instead of Unity's clocks;
 * the start time is taken at construction, so create it where it is yielded.
 */
using UnityEngine;

namespace Dratavex
{
    public class PausableWaitForSeconds : CustomYieldInstruction
    {
        public double _waitTime;
        public double _startTime;

        public override bool keepWaiting
        {
            get
            {
                return (GameTime.time - _startTime) < _waitTime;
            }
        }

        public PausableWaitForSeconds(double waitTime)
        {
            _waitTime = waitTime;
            _startTime = GameTime.time;
        }
    }
}
