/*
 * Parses multi-line text into keyframes and finds the mouth shape active at a time in seconds,
 * counting frames in hundredths of a second. The lookup is a binary search that needs frames in
 * ascending order and at least one keyframe.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Playables;

namespace FriendlyMonster.RhubarbTimeline
{
    public class RhubarbTrack : ScriptableObject
    {
        public List<RhubarbKeyframe> keyframes;
        public void Deserialize(string text) {
            keyframes = new List<RhubarbKeyframe>();
            var lines = text.Split(new string[] { "\r\n", "\n" }, StringSplitOptions.None);
            for(int i=0;i<lines.Length;i++) {
                var col = new RhubarbKeyframe();
                if (col.Deserialize(lines[i])) {
                    keyframes.Add(col);
                }
            }
        }

        public MouthShape GetActiveKeyframe(float time) {
            // 1.234 s gives frame 123.4.
            float currentFrame = time / 0.01f;

            if (currentFrame < keyframes[0].frame) {
                return keyframes[0].phoneme;
            }

            int l = 0, r = keyframes.Count - 1;
            if (currentFrame > keyframes[r].frame) {
                return keyframes[r].phoneme;
            }

            // Returns the last keyframe whose frame is below currentFrame: with frames 0, 10, 20
            // and currentFrame 10, the search ends at keyframe 0, not 1.
            while (r - l > 1) {
                int m = l + (r - l) / 2;
                if (keyframes[m].frame < currentFrame) {
                    l = m;
                } else {
                    r = m;
                }
            }

            return keyframes[l].phoneme;
        }
    }
}
