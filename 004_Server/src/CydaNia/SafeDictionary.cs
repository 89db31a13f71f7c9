/*
 * Wraps a Dictionary so that every read and write takes the same private lock, letting several
 * threads share one instance. Add keeps the first value for a key and ignores duplicates, while
 * the indexer setter overwrites. The indexer getter throws for a missing key, so TryGetValue is
 * the lookup that does not throw.
 */
using System.Collections.Generic;

namespace fastJSON
{
    internal sealed class SafeDictionary<TKey, TValue>
    {
        private readonly object _Padlock = new object();
        public SafeDictionary(int capacity)
        {
            _Dictionary = new Dictionary<TKey, TValue>(capacity);
        }
        public SafeDictionary()
        {
            _Dictionary = new Dictionary<TKey, TValue>();
        }
        private readonly Dictionary<TKey, TValue> _Dictionary;

        public bool TryGetValue(TKey key, out TValue value)
        {
            lock (_Padlock)
                return _Dictionary.TryGetValue(key, out value);
        }

        public TValue this[TKey key]
        {
            get
            {
                lock (_Padlock)
                    return _Dictionary[key];
            }
            set
            {
                lock (_Padlock)
                    this._Dictionary[key] = value;
            }
        }
        public void Add(TKey key, TValue value)
        {
            lock (_Padlock)
            {
                if (this._Dictionary.ContainsKey(key) == false)
                    this._Dictionary.Add(key, value);
            }
        }
    }
}
