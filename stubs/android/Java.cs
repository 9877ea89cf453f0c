// Stand-in for the Android host: the Java interop types (Java.Lang, Android.Runtime) that the app
// calls. Objects are plain .NET objects; there is no Java VM behind them.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    public static class Extensions
    {
        public static TResult JavaCast<TResult>(this IJavaObject instance) where TResult : class, IJavaObject
        {
            return (TResult)instance;
        }
    }
}

namespace Java.Lang
{
    public class Object : Android.Runtime.IJavaObject
    {
        public virtual void Dispose()
        {
        }

        /// <summary>Wraps an array so that it can travel as one object.</summary>
        public static Object FromArray<T>(T[] items)
        {
            return new ArrayHolder(items.Cast<object>().ToArray());
        }

        public T[] ToArray<T>()
        {
            return ((ArrayHolder)this).Items.Cast<T>().ToArray();
        }

        private class ArrayHolder : Object
        {
            public readonly object[] Items;

            public ArrayHolder(object[] items)
            {
                Items = items;
            }
        }
    }

    public interface ICharSequence : IEnumerable<char>, IDisposable
    {
    }

    public sealed class String : Object, ICharSequence
    {
        private readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public override string ToString()
        {
            return value;
        }

        public IEnumerator<char> GetEnumerator()
        {
            return value.GetEnumerator();
        }

        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return value.GetEnumerator();
        }
    }

    public static class JavaSystem
    {
        public static long CurrentTimeMillis()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
        }
    }
}
