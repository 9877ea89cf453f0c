// Stand-in for the Android host: contexts, intents, bundles and resources (Android.Content,
// Android.OS, Android.Content.Res, Android.Content.PM, the framework's Android.Resource ids).
using System;
using System.Collections.Generic;
using AndroidHost;

namespace Android
{
    public static class Resource
    {
        public static class Id
        {
            public const int Home = 0x0102002c;
            public const int Text1 = 0x01020014;
            public const int Text2 = 0x01020015;
        }

        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleListItem2 = 0x01090004;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
        }
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();

        public void PutInt(string key, int value) => Values[key] = value;

        public void PutString(string key, string value) => Values[key] = value;

        public int GetInt(string key) => Values.TryGetValue(key, out var v) && v is int i ? i : 0;

        /// <summary>
        /// Any stored value comes back through ToString here, so an int put with PutInt reads back
        /// as text. Android's Bundle.getString gives null when the value under the key is not a
        /// String.
        /// </summary>
        public string GetString(string key) => Values.TryGetValue(key, out var v) ? v?.ToString() : null;
    }
}

namespace Android.Content.PM
{
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Portrait = 1,
    }
}

namespace Android.Content
{
    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1,
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x4000000,
        NewTask = 0x10000000,
        SingleTop = 0x20000000,
    }

    public class Intent : Java.Lang.Object
    {
        internal readonly Android.OS.Bundle Extras = new Android.OS.Bundle();

        public Intent()
        {
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Type Component { get; set; }

        public ActivityFlags Flags { get; private set; }

        public Intent SetFlags(ActivityFlags flags)
        {
            Flags = flags;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, int value)
        {
            Extras.Values[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            Extras.Values[name] = value;
            return this;
        }

        public int GetIntExtra(string name, int defaultValue)
        {
            return Extras.Values.TryGetValue(name, out var v) && v is int i ? i : defaultValue;
        }

        public string GetStringExtra(string name)
        {
            return Extras.Values.TryGetValue(name, out var v) ? v as string : null;
        }
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity";
        public const string NotificationService = "notification";

        public virtual Context ApplicationContext => Device.Application;

        public Res.Resources Resources { get; } = new Res.Resources();

        public string PackageName => Device.PackageName;

        public string GetString(int resId) => Device.GetString(resId);

        /// <summary>
        /// A new manager is made on each call, whereas Android returns the same service object each
        /// time.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name)
        {
            switch (name)
            {
                case ConnectivityService:
                    return new Android.Net.ConnectivityManager();
                case NotificationService:
                    return new Android.App.NotificationManager();
                default:
                    return null;
            }
        }

        public virtual void StartActivity(Intent intent)
        {
            Device.StartActivity(intent);
        }

        public void StartActivity(Type type)
        {
            StartActivity(new Intent(this, type));
        }

        /// <summary>Creates the service and runs its work on a worker thread.</summary>
        public ComponentName StartService(Intent service)
        {
            // Every call creates a fresh instance and runs Start on its own background thread.
            // Android keeps one running instance per service and calls its start callback on the
            // main thread. The ComponentName returned here is always empty.
            var instance = (Android.App.Service)Activator.CreateInstance(service.Component, true);
            new System.Threading.Thread(() => instance.Start(service)) { IsBackground = true }.Start();
            return new ComponentName();
        }
    }

    public class ComponentName : Java.Lang.Object
    {
    }

    public class ContextWrapper : Context
    {
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public class NotFoundException : Exception
        {
            public NotFoundException(string message) : base(message)
            {
            }
        }

        public Android.Util.DisplayMetrics DisplayMetrics { get; } = new Android.Util.DisplayMetrics();

        public string GetString(int id) => Device.GetString(id);

        public Android.Graphics.Color GetColor(int id)
        {
            var name = Device.Name("Color", id) ?? throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            return new Android.Graphics.Color(name);
        }

        public Android.Graphics.Drawables.Drawable GetDrawable(int id)
        {
            var name = Device.Name("Drawable", id) ?? throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            return new Android.Graphics.Drawables.Drawable { Source = "@drawable/" + name };
        }

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            var kind = char.ToUpperInvariant(defType[0]) + defType.Substring(1);
            return Device.Id(kind, name);
        }
    }
}
