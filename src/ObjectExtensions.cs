/*
 * Wraps any .NET value in a Java.Lang.Object so it can pass through Android APIs that accept only
 * Java objects, and unwraps it again. ToJavaObject stores the value in a JavaHolder. ToNetObject
 * casts the held instance back and disposes the wrapper, so each wrapper is meant to be unwrapped
 * once.
 */
using System;

namespace solnoTra
{
    public static class ObjectExtensions
    {

        public static TObject ToNetObject<TObject>(this Java.Lang.Object value)
        {
            if (value == null)
            {
                return default(TObject);
            }

            var holder = value as JavaHolder;
            if (holder == null)
            {
                throw new InvalidOperationException("Unable to convert to .NET object. Only Java.Lang.Object created with .ToJavaObject() can be converted.");
            }

            try
            {
                // A type mismatch throws InvalidCastException, and the finally block still
                // disposes the wrapper.
                return (TObject)holder.Instance;
            }
            finally
            {
                value.Dispose();
            }
        }

        public static Java.Lang.Object ToJavaObject<TObject>(this TObject value)
        {
            // A null reference value maps to a null Java object. Value types are always wrapped,
            // even their default value such as 0.
            return Equals(value, default(TObject)) && !typeof(TObject).IsValueType
                ? null
                : new JavaHolder(value);
        }
    }

    public class JavaHolder : Java.Lang.Object
    {
        public readonly object Instance;

        public JavaHolder(object instance)
        {
            Instance = instance;
        }
    }
}
