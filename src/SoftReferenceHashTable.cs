/*
 * Wraps an LRUCache constructed with 100, and every access goes through one lock. Put inserts or
 * overwrites a value. Get returns default for a missing key, and removes and logs a key whose
 * stored value is null.
 */
using System;

namespace solnoTra
{
	public class SoftReferenceHashTable<TKey,TValue>
	{
		
		private Object cacheLock = new Object ();
		LRUCache<TKey,TValue> cache = new LRUCache<TKey, TValue>(100);
		public TValue Put(TKey key,TValue value)
		{
			lock (cacheLock)
			{
				if (cache.ContainsKey (key))
					cache[key] = value;
				else
					cache.Add(key,value);
				return value;
			}
		}
		
		public TValue Get(TKey key)
		{
			lock (cacheLock)
			{
				if (!cache.ContainsKey (key))
					return default(TValue);
				var value = cache[key];
				if (value == null)
				{
					Android.Util.Log.Debug("UrlImageViewHelper",System.String.Format("{0} Lost Reference",key));
					cache.Remove(key);
					return default(TValue);
				}
				return value;
			}
		}
	}
}
