/*
 * Flattens a tree lazily in depth-first pre-order, yielding each item before its children: A with
 * children B and C, where B holds D, gives A, B, D, C.
 */
using System;
using System.Collections.Generic;

namespace BelneRa.Helper
{
    public static class EnumerableExtensions
    {
        public static IEnumerable<T> SelectRecursive<T>(this IEnumerable<T> source,
        Func<T, IEnumerable<T>> selector)
        {
            foreach (T item in source)
            {
                yield return item;
                // Leaves need an empty sequence here, since a null would make the nested foreach
                // throw.
                IEnumerable<T> children = selector(item);
                foreach (T child in SelectRecursive(children, selector))
                {
                    yield return child;
                }
            }
        }
    }

}
