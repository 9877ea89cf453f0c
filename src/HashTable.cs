/*
 * Wraps a Dictionary so every read, write and removal runs under one private lock, letting several
 * threads share one key-value map; a missing key reads back as the type's default instead of
 * throwing.
 */
using System.Collections.Generic;

namespace solnoTra
{
    public class HashTable<TKey, TValue>
    {
        /// <summary>
        /// The single monitor guarding all three operations; the dictionary is never touched
        /// outside it.
        /// </summary>
        private object lockObj = new object();

        private Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue>();

        public HashTable()
        {
        }

        /// <summary>
        /// Add or replace an entry, synchronized
        /// </summary>
        public void Put(TKey key, TValue value)
        {
            lock (lockObj)
            {
                if (dictionary.ContainsKey(key))
                {
                    dictionary[key] = value;
                }
                else
                {
                    dictionary.Add(key, value);
                }
            }
        }

        /// <summary>
        /// Get entry, or the default value if the key is missing
        /// </summary>
        public TValue Get(TKey key)
        {
            // Stays at default (null for reference types, 0 for numbers) when the key is absent.
            var value = default(TValue);
            lock (lockObj)
            {
                if (dictionary.ContainsKey(key))
                {
                    value = dictionary[key];
                }
            }
            return value;
        }

        /// <summary>
        /// Remove entry
        /// </summary>
        public void Remove(TKey key)
        {
            lock (lockObj)
            {
                dictionary.Remove(key);
            }
        }
    }
}
