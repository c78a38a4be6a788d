// Stand-in for Unity's AnimationCurve, Keyframe, WrapMode and Gradient (UnityEngine): real evaluation.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

    [Serializable]
    public partial struct Keyframe
    {
        public float time, value, inTangent, outTangent, inWeight, outWeight;
        public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
            inWeight = outWeight = 1f / 3f;
        }
        public Keyframe(float time, float value, float inTangent, float outTangent, float inWeight, float outWeight)
        {
            this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent;
            this.inWeight = inWeight; this.outWeight = outWeight;
        }
    }

    [Serializable]
    public partial class AnimationCurve
    {
        [SerializeField] List<Keyframe> m_Keys = new List<Keyframe>();
        public WrapMode preWrapMode = WrapMode.Clamp;
        public WrapMode postWrapMode = WrapMode.Clamp;

        public AnimationCurve() { }
        public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }

        public Keyframe[] keys
        {
            get => m_Keys.ToArray();
            set { m_Keys = new List<Keyframe>(value ?? new Keyframe[0]); m_Keys.Sort((a, b) => a.time.CompareTo(b.time)); }
        }
        public int length => m_Keys.Count;
        public Keyframe this[int index] => m_Keys[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));
        public int AddKey(Keyframe key)
        {
            if (m_Keys.Exists(k => k.time == key.time)) return -1;
            m_Keys.Add(key);
            m_Keys.Sort((a, b) => a.time.CompareTo(b.time));
            return m_Keys.IndexOf(key);
        }
        /// <summary>
        /// The old key is removed before the insert, so if another key already sits at key.time,
        /// AddKey returns -1 and the moved key is lost; Unity keeps the key at its old time in that
        /// case.
        /// </summary>
        public int MoveKey(int index, Keyframe key) { m_Keys.RemoveAt(index); return AddKey(key); }
        public void RemoveKey(int index) => m_Keys.RemoveAt(index);

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            float tangent = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }
        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd) return new AnimationCurve(new Keyframe(timeStart, valueStart));
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, 0f), new Keyframe(timeEnd, valueEnd, 0f, 0f));
        }
        public static AnimationCurve Constant(float timeStart, float timeEnd, float value) => Linear(timeStart, value, timeEnd, value);

        public float Evaluate(float time)
        {
            int n = m_Keys.Count;
            if (n == 0) return 0f;
            if (n == 1) return m_Keys[0].value;
            float start = m_Keys[0].time, end = m_Keys[n - 1].time, span = end - start;
            if (time < start) time = Wrap(time, start, span, preWrapMode);
            else if (time > end) time = Wrap(time, start, span, postWrapMode);
            if (time <= start) return m_Keys[0].value;
            if (time >= end) return m_Keys[n - 1].value;
            int i = 0;
            while (i < n - 2 && time > m_Keys[i + 1].time) i++;
            Keyframe k0 = m_Keys[i], k1 = m_Keys[i + 1];
            float dt = k1.time - k0.time;
            if (dt <= 0f) return k1.value;
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent)) return k0.value;
            float t = (time - k0.time) / dt, t2 = t * t, t3 = t2 * t;
            float m0 = k0.outTangent * dt, m1 = k1.inTangent * dt;
            return (2f * t3 - 3f * t2 + 1f) * k0.value + (t3 - 2f * t2 + t) * m0 + (-2f * t3 + 3f * t2) * k1.value + (t3 - t2) * m1;
        }

        static float Wrap(float time, float start, float span, WrapMode mode)
        {
            if (span <= 0f) return start;
            switch (mode)
            {
                case WrapMode.Loop: return start + Mathf.Repeat(time - start, span);
                case WrapMode.PingPong: return start + Mathf.PingPong(time - start, span);
                default: return time;
            }
        }
    }

    public enum GradientMode { Blend = 0, Fixed = 1 }

    [Serializable]
    public partial struct GradientColorKey
    {
        public Color color; public float time;
        public GradientColorKey(Color col, float time) { color = col; this.time = time; }
    }

    [Serializable]
    public partial struct GradientAlphaKey
    {
        public float alpha; public float time;
        public GradientAlphaKey(float alpha, float time) { this.alpha = alpha; this.time = time; }
    }

    [Serializable]
    public partial class Gradient
    {
        [SerializeField] GradientColorKey[] m_ColorKeys = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        [SerializeField] GradientAlphaKey[] m_AlphaKeys = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };
        public GradientMode mode = GradientMode.Blend;
        /// <summary>
        /// The getters hand out the live arrays, and the setters keep and sort the caller's array
        /// in place, so later edits to either array reach this gradient; Unity's colorKeys and
        /// alphaKeys copy on get and on set.
        /// </summary>
        public GradientColorKey[] colorKeys { get => m_ColorKeys; set { m_ColorKeys = value; Array.Sort(m_ColorKeys, (a, b) => a.time.CompareTo(b.time)); } }
        public GradientAlphaKey[] alphaKeys { get => m_AlphaKeys; set { m_AlphaKeys = value; Array.Sort(m_AlphaKeys, (a, b) => a.time.CompareTo(b.time)); } }
        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys) { this.colorKeys = colorKeys; this.alphaKeys = alphaKeys; }

        public Color Evaluate(float time)
        {
            Color c = EvalColor(time);
            c.a = EvalAlpha(time);
            return c;
        }
        Color EvalColor(float t)
        {
            var k = m_ColorKeys;
            if (k == null || k.Length == 0) return Color.white;
            if (t <= k[0].time) return k[0].color;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time)
                    return mode == GradientMode.Fixed ? k[i].color : Color.Lerp(k[i - 1].color, k[i].color, Mathf.InverseLerp(k[i - 1].time, k[i].time, t));
            return k[k.Length - 1].color;
        }
        float EvalAlpha(float t)
        {
            var k = m_AlphaKeys;
            if (k == null || k.Length == 0) return 1f;
            if (t <= k[0].time) return k[0].alpha;
            for (int i = 1; i < k.Length; i++)
                if (t <= k[i].time)
                    return mode == GradientMode.Fixed ? k[i].alpha : Mathf.Lerp(k[i - 1].alpha, k[i].alpha, Mathf.InverseLerp(k[i - 1].time, k[i].time, t));
            return k[k.Length - 1].alpha;
        }
    }
}
