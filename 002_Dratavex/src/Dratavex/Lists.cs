/*
 * Randomness helpers: shuffling a list in place and picking a random value of an enum type.
 */
using System;
using System.Collections.Generic;

namespace Dratavex
{
    public static class Lists<T>
    {
        public static void FisherYatesShuffle(List<T> list)
        {
            for(int i = list.Count - 1; i >= 1; i--)
            {
                // The integer Range excludes its upper bound, so j falls in 0 to i inclusive, as
                // Fisher-Yates needs.
                var j = UnityEngine.Random.Range(0,i + 1);
                var tmp = list[i];
                list[i] = list[j];
                list[j] = tmp;
            }
        }

        public static T GetRandomEnum()
        {
            // T must be an enum or GetValues throws; each declared value is equally likely.
            Array A = Enum.GetValues(typeof(T));
            T[] V = new T[A.Length];
            A.CopyTo(V, 0);
            return V[UnityEngine.Random.Range(0, V.Length)];
        }
    }
}
