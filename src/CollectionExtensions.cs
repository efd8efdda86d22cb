/*
 * Small collection helpers: one runs an action on each item, one is an insertion sort that keeps
 * equal items in input order, and one picks a random element.
 */
using System;
using System.Collections.Generic;

namespace TimeManagerEngine
{
    public static class CollectionExtensions
    {
        public static void Do<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (T item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// A stable sort where isBefore(a, b) tells that a goes before b.
        /// </summary>
        public static IEnumerable<T> SortBy<T>(this IEnumerable<T> source, Func<T, T, bool> isBefore)
        {
            List<T> sorted = new List<T>();
            foreach (T item in source)
            {
                int i = sorted.Count;
                // Moves back only past items that the new item must precede, so ties keep their
                // input order. The cost grows with the square of the count.
                while (i > 0 && isBefore(item, sorted[i - 1]))
                {
                    i--;
                }
                sorted.Insert(i, item);
            }
            return sorted;
        }

        public static T RandomElement<T>(this IList<T> list)
        {
            // Range with int bounds never returns the maximum, so the index is 0 to Count - 1. An
            // empty list throws when indexed.
            return list[UnityEngine.Random.Range(0, list.Count)];
        }
    }
}
