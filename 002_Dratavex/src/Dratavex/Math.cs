/*
 * Stateless numeric helpers for wrapped angles, easing, remapping, animation curves, statistics,
 * clamping and random sampling. WrapGap builds on NegSafeMod, and AngleGap and RadianGap fix its
 * wrap point at 360 or 2π. GetAnimCurveExpoOut derives its key tangents through
 * HandleTangentAndWeight.
 */
using System;
using System.Linq;
using UnityEngine;

namespace Dratavex
{
    public class Math
    {
        //https://stackoverflow.com/questions/1082917/mod-of-negative-number-is-melting-my-mind
        public static float NegSafeMod(float x, float m)
        {
            // C# % takes the sign of x, so -30 % 360 is -30, which the adjustment turns into 330;
            // m is expected to be positive.
            float r = x % m;

            if (x < 0 && r != 0)
            {
                r += m;
            }

            return r;
        }
        
        /// <summary>
        /// Returns the signed shortest step from from to to on a circle of length wrapPoint.
        /// AngleGap(10, 350) tries 10-360-350 = -700, 10-350 = -340 and 10+360-350 = 20, and
        /// returns 20.
        /// </summary>
        public static float WrapGap(float to, float from, float wrapPoint)
        {
            float f = NegSafeMod(from, wrapPoint);
            float t = NegSafeMod(to, wrapPoint);

            // Starts above anything the i = 0 candidate can reach, so some candidate always wins;
            // strict < keeps the earlier offset on ties, so to 180 from 0 returns -180.
            float gap = wrapPoint + 1f;
            float outputF = 0;
            for (int i=-1; i<=1; i++)
            {
                float possibleGap = t + (i*wrapPoint) - f;
                if (Mathf.Abs(possibleGap) < gap)
                {
                    gap = Mathf.Abs(possibleGap);
                    outputF = possibleGap;
                }
            }

            return outputF;
            
        }
        
        public static float AngleGap(float to, float from)
        {
            return WrapGap(to, from, 360f);
        }

        public static float RadianGap(float to, float from)
        {
            return WrapGap(to, from, Mathf.PI*2f);
        }

        static public float slowNoise(float x)
        {
            // The outer sine keeps the result within -1 to 1.
            return Mathf.Sin(x + Mathf.Sin(x*.6f) + Mathf.Sin(x*.2f) * Mathf.Sin(x*2.1f));
        }
        
        /// <summary>
        /// With inv an ease-out: x 0.5 and pow 2 give 1 - 0.25 = 0.75; without inv an ease-in
        /// giving 0.25.
        /// </summary>
        public static float curve(float x, float pow = 2f, bool inv = true)
        {
            if (inv)
            {
                return 1-Mathf.Pow((1-x), pow);
            }
            else
            {
                return Mathf.Pow(x, pow);
            }
        }
        
        public static bool WithinThreshold(double a, double b, double threshold)
        {
            // Inclusive: a difference equal to threshold counts as within.
            return System.Math.Abs(b - a) <= threshold;
        }

        // copy of the method in string extension to use where strings are not available
        public static bool DspApproximately(double a, double b, double threshold = 0.005)
        {
            return Dratavex.Math.WithinThreshold(a, b, threshold);
        }

        /// <summary>
        /// Builds a two-key curve from (0,0) to (1,1) whose tangents come from handle points: the
        /// start leaves toward (0.14, 1), slope about 7.14 and weight 0.14, and the end arrives
        /// from (0.34, 1), slope 0 and weight 0.66.
        /// </summary>
        public static AnimationCurve GetAnimCurveExpoOut()
        {
            Vector2 p0 = Vector2.zero;
            Vector2 p1 = Vector2.one;

            float rhsTan;
            float rhsW;
            HandleTangentAndWeight(p0, new Vector2(0.14f, 1), out rhsTan, out rhsW);
            float lhsTan;
            float lhsW;
            HandleTangentAndWeight(new Vector2(0.34f, 1), p1, out lhsTan, out lhsW);

            Keyframe kf0 = new Keyframe(p0.x, p0.y, 0, rhsTan, 0, rhsW);
            Keyframe kf1 = new Keyframe(p1.x, p1.y, lhsTan, 0, lhsW, 0);
            return new AnimationCurve(kf0, kf1);
        }

        /// <summary>
        /// Slope between the two points goes to tan and the absolute horizontal distance to weight.
        /// </summary>
        internal static void HandleTangentAndWeight(Vector2 p0, Vector2 p1, out float tan, out float weight)
        {
            Vector2 v = p1 - p0;
            float sign = Mathf.Sign(v.x);
            float vx = sign * v.x;
            // A zero horizontal distance is nudged by 0.000001, keeping its sign, so the slope
            // division stays finite.
            if (Mathf.Approximately(vx, 0))
            {
                vx += 0.000001f;
                v.x = sign * vx;
            }

            tan = v.y / v.x;
            weight = vx;
        }

        public static float SmoothLerp(float a, float b, float unit)
        {
            return Mathf.Lerp(a, b, Mathf.SmoothStep(0, 1, unit));
        }

        public static Vector2 SmoothLerp(Vector2 a, Vector2 b, float unit)
        {
            return new Vector2(SmoothLerp(a.x, b.x, unit), SmoothLerp(a.y, b.y, unit));
        }

        public static float RemapClamped(float value, float lowA, float hiA, float lowB, float hiB)
        {
            // RemapClamped(15, 0, 10, 100, 200) normalizes to 1.5, clamps to 1 and returns 200.
            float valueNormalized = ((value - lowA) / (hiA - lowA));
            // The clamp is to 0 and 1, so values outside lowA and hiA stay within lowB and hiB.
            valueNormalized = Mathf.Clamp(valueNormalized, 0f, 1f);
            return lowB + (hiB - lowB) * valueNormalized;
        }

        public static float Remap(float value, float lowA, float hiA, float lowB, float hiB)
        {
            // Unclamped, so inputs outside lowA to hiA extrapolate: Remap(15, 0, 10, 100, 200)
            // gives 250.
            float valueNormalized = ((value - lowA) / (hiA - lowA));
            return lowB + (hiB - lowB) * valueNormalized;
        }
        
        public static double StandardDeviation(System.Collections.Generic.IEnumerable<double> values)
        {
            // Population standard deviation, dividing by count rather than count - 1; fewer than
            // two values give 0. values is enumerated three times, so it must yield the same items
            // each time.
            double ret = 0;
            int count = values.Count();
            if (count > 1)
            {
                //Compute the Average      
                double avg = values.Average();

                //Perform the Sum of (value-avg)_2_2      
                double sum = values.Sum(d => (d - avg)*(d - avg));

                //Put it all together      
                ret = System.Math.Sqrt((sum) / (count));
            }
            return ret;
        }

        public static double Clamp(double value, double min, double max)
        {
            if (value < min)
            {
                return min;
            }
            else if (value > max)
            {
                return max;
            }
            else
            {
                return value;
            }    
        }

        public static double Clamp01(double value)
        {
            if (value < 0)
            {
                return 0;
            }
            else if (value > 1)
            {
                return 1;
            }
            else
            {
                return value;
            }    
        }

        // The larger the numberOfSamples, the closer the outcome will be to max
        public static float WeightedRandom(float max, int numberOfSamples)
        {
            // Sums numberOfSamples uniform draws from 0 to max/numberOfSamples, so the total stays
            // within 0 to max with mean max/2 and more samples narrow the spread around that mean;
            // zero samples return 0.
            float total = 0;
            int i = 0;
            while (i < numberOfSamples)
            {
                i++;
                float randPoint = UnityEngine.Random.Range(0f, 1f) * (max / numberOfSamples);
                total = total + randPoint;
            }
            return total;
        }
    }
}
