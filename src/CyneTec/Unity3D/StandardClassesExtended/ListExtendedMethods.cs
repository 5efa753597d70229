/*
 * List helpers: an in-place Fisher–Yates shuffle that uses one shared System.Random, and a random
 * pick that uses UnityEngine.Random.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Assets.CyneTec.Unity3D.StandardClassesExtended
{
    public static class ListExtendedMethods
    {
        private static System.Random _rng = new System.Random();

        public static void Shuffle<T>(this IList<T> list)
        {
            int n = list.Count;
            while (n > 1)
            {
                n--;
                int k = _rng.Next(n + 1);
                T value = list[k];
                list[k] = list[n];
                list[n] = value;
            }
        }

        public static T GetRandomItem<T>(this IList<T> list)
        {
            // The int overload excludes the upper bound, so the index stays within 0..Count-1; an
            // empty list has no valid index.
            return list[Random.Range(0, list.Count)];
        }
    }
}
