/*
 * Compares T values by a key picked from each one, so hash sets, dictionaries and LINQ set
 * operations treat objects with equal keys as duplicates.
 */
using System;
using System.Collections.Generic;

namespace ShareLibrary
{
    public class GenericEqualityComparer<T, TKey> : IEqualityComparer<T>
    {
        private readonly Func<T, TKey> keySelector;
        private readonly IEqualityComparer<TKey> keyComparer;

        public GenericEqualityComparer(Func<T, TKey> keySelector)
            : this(keySelector, EqualityComparer<TKey>.Default)
        {
        }

        public GenericEqualityComparer(Func<T, TKey> keySelector, IEqualityComparer<TKey> keyComparer)
        {
            // Both arguments are required; the one-argument constructor supplies the default
            // comparer for TKey.
            this.keySelector = keySelector ?? throw new ArgumentNullException(nameof(keySelector));
            this.keyComparer = keyComparer ?? throw new ArgumentNullException(nameof(keyComparer));
        }

        public bool Equals(T x, T y)
        {
            // The same reference, including both null, is equal and exactly one null is unequal,
            // so the key selector never receives null.
            if (ReferenceEquals(x, y)) return true;
            if (x is null || y is null) return false;

            var xKey = keySelector(x);
            var yKey = keySelector(y);
            return keyComparer.Equals(xKey, yKey);
        }

        public int GetHashCode(T obj)
        {
            if (obj is null)
                throw new ArgumentNullException(nameof(obj));

            var key = keySelector(obj);
            return keyComparer.GetHashCode(key);
        }
    }
}
