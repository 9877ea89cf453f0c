using System.Collections.Generic;

namespace solnoTra
{
	/// <summary>
	/// A dictionary of at most capacity entries; adding beyond that drops the least recently used
	/// (read or written) entry first. Not synchronized: SoftReferenceHashTable locks around it.
	/// </summary>
	public class LRUCache<TKey, TValue>
	{
		private readonly int capacity;
		private Dictionary<TKey, TValue> data = new Dictionary<TKey, TValue>();
		/// <summary>
		/// Keys from least to most recently used.
		/// </summary>
		private IndexedLinkedList<TKey> order = new IndexedLinkedList<TKey>();

		public LRUCache(int capacity)
		{
			this.capacity = capacity;
		}

		public int Count {
			get {
				return data.Count;
			}
		}

		public bool ContainsKey(TKey key)
		{
			return data.ContainsKey(key);
		}

		/// <summary>
		/// Reading or writing a key makes it the most recently used; reading a missing key throws
		/// KeyNotFoundException, as a Dictionary does.
		/// </summary>
		public TValue this[TKey key] {
			get {
				var value = data[key];
				Touch(key);
				return value;
			}
			set {
				Add(key, value);
			}
		}

		/// <summary>
		/// Adds or replaces the entry, then drops the oldest entries while over capacity.
		/// </summary>
		public void Add(TKey key, TValue value)
		{
			data[key] = value;
			Touch(key);
			while (data.Count > capacity)
			{
				var oldest = order.First;
				order.RemoveFirst();
				data.Remove(oldest);
			}
		}

		public bool Remove(TKey key)
		{
			order.Remove(key);
			return data.Remove(key);
		}

		public void Clear()
		{
			data.Clear();
			order.Clear();
		}

		private void Touch(TKey key)
		{
			// Removing first keeps one node per key; IndexedLinkedList.Add alone would leave the
			// earlier node behind.
			order.Remove(key);
			order.Add(key);
		}
	}
}
