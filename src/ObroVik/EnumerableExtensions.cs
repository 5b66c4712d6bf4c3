using System;
using System.Collections.Generic;

namespace ObroVik
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Picks one item, each with a chance of its weight over the total weight, so weights 1
        /// and 3 give 25% and 75%. Null when the total is not positive.
        /// </summary>
        public static T SelectOneWeighted<T>(this IEnumerable<T> items, Func<T, int> weight)
        {
            List<T> list = new List<T>(items);
            int total = 0;
            foreach (T item in list)
            {
                total += weight(item);
            }

            int pick = UnityEngine.Random.Range(0, total);
            foreach (T item in list)
            {
                pick -= weight(item);
                if (pick < 0)
                {
                    return item;
                }
            }
            return default(T);
        }

        /// <summary>
        /// Picks n distinct items in random order, or all of them when there are fewer.
        /// </summary>
        public static IEnumerable<T> SelectRandom<T>(this IEnumerable<T> items, int n)
        {
            List<T> left = new List<T>(items);
            List<T> picked = new List<T>();
            while (picked.Count < n && left.Count > 0)
            {
                int index = UnityEngine.Random.Range(0, left.Count);
                picked.Add(left[index]);
                left.RemoveAt(index);
            }
            return picked;
        }
    }
}
