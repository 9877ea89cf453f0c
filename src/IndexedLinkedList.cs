/*
 * Keeps values in insertion order in a linked list, while a dictionary maps each value to its
 * node, so Remove by value is a hash lookup plus a constant-time unlink; every mutator updates
 * both structures together.
 */
using System.Collections.Generic;

namespace solnoTra
{
	public class IndexedLinkedList<T>
	{

		public void Add(T value) {
			index[value] = data.AddLast(value);
		}

		/// <summary>
		/// Requires a non-empty list: on an empty list data.First is null.
		/// </summary>
		public void RemoveFirst() {
			index.Remove(data.First.Value);
			data.RemoveFirst();
		}

		public void Remove(T value) {
			LinkedListNode<T> node;
			if (index.TryGetValue(value, out node)) {
				data.Remove(node);
				index.Remove(value);
			}
		}

		public int Count {
			get {
				return data.Count;
			}

		}

		public void Clear() {
			data.Clear();
			index.Clear();
		}

		public T First {
			get {
				return data.First.Value;
			}
		}

		private LinkedList<T> data = new LinkedList<T>();
		private Dictionary<T, LinkedListNode<T>> index = new Dictionary<T, LinkedListNode<T>>();
	}
}
