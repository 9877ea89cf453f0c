/*
 * Holds a strong reference to its target; Get returns it unchanged.
 */
namespace solnoTra
{
	public class SoftReference<T>
	{

		private T _target;
		public SoftReference(T target)
		{
			_target = target;
		}

		public T Get()
		{
			return _target;
		}
	}
}
