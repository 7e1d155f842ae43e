using System;
using System.Collections.Generic;

namespace BxLibCore
{
    /// <summary>
    /// Dictionary used projectwide.
    /// </summary>
    public class BxDictionary<K, V> : Dictionary<K, V>
    {
        public BxDictionary()
        {
        }

        /// <summary>
        /// Keys are matched by this comparer instead of K's own Equals and GetHashCode. For
        /// example, StringComparer.OrdinalIgnoreCase makes "A" and "a" one key.
        /// </summary>
        public BxDictionary(IEqualityComparer<K> comparer)
            : base(comparer)
        {
        }
    }
}
