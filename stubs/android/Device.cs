// Stand-in for the Android host: the device itself. One process-wide device: its UI thread queue,
// activity stack, resources (found through the app's Resource class), dialogs, toasts,
// notifications, network, position and Play-services state.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;

namespace AndroidHost
{
    public static class Device
    {
        private static readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();
        private static int uiThreadId = -1;
        private static long lastWork;

        public static Assembly App { get; private set; }
        public static string ResourcesFolder { get; private set; }
        public static string PackageName { get; private set; }
        public static Application Application { get; private set; }
        public static readonly List<Activity> Stack = new List<Activity>();
        public static readonly List<Dialog> Dialogs = new List<Dialog>();
        public static readonly List<string> Toasts = new List<string>();
        public static readonly List<Notification> Notifications = new List<Notification>();
        public static readonly List<string> Topics = new List<string>();
        public static bool Network = true;
        public static double[] Position;
        public static readonly string Token = "tok-" + Guid.NewGuid().ToString("N");

        /// <summary>Boots the device with the app; the caller's thread becomes the UI thread.</summary>
        public static void Boot(Assembly app)
        {
            App = app;
            uiThreadId = Environment.CurrentManagedThreadId;
            ResourcesFolder = Path.Combine(Path.GetDirectoryName(app.Location), "Resources");
            var manifest = XDocument.Load(Path.Combine(Path.GetDirectoryName(app.Location), "Properties", "AndroidManifest.xml"));
            PackageName = (string)manifest.Root.Attribute("package");
            Application = new Application();
            Resources.Clear();
        }

        public static Activity Top
        {
            get { lock (Stack) return Stack.LastOrDefault(); }
        }

        public static bool OnUiThread => Environment.CurrentManagedThreadId == uiThreadId;

        public static void Post(Action action)
        {
            Interlocked.Exchange(ref lastWork, Environment.TickCount64);
            queue.Add(action);
        }

        /// <summary>Runs the UI queue on the caller's thread until the condition holds.</summary>
        public static bool RunUntil(Func<bool> condition, int timeoutMs = 20000)
        {
            uiThreadId = Environment.CurrentManagedThreadId;
            var end = Environment.TickCount64 + timeoutMs;
            while (!condition())
            {
                var left = end - Environment.TickCount64;
                if (left <= 0)
                    return false;
                if (queue.TryTake(out var action, (int)Math.Min(left, 50)))
                    Run(action);
            }
            return true;
        }

        /// <summary>Runs the UI queue until nothing has been posted for quietMs.</summary>
        public static void RunUntilQuiet(int quietMs = 400, int timeoutMs = 20000)
        {
            Interlocked.Exchange(ref lastWork, Environment.TickCount64);
            RunUntil(() => queue.Count == 0 && Environment.TickCount64 - Interlocked.Read(ref lastWork) > quietMs, timeoutMs);
        }

        private static void Run(Action action)
        {
            Interlocked.Exchange(ref lastWork, Environment.TickCount64);
            // An exception from a posted action is only written to standard error, and the queue
            // goes on. On Android, an uncaught exception on the main thread ends the process.
            try
            {
                action();
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("E/AndroidRuntime: " + e);
            }
        }

        public static void Toast(string text)
        {
            lock (Toasts) Toasts.Add(text);
        }

        public static Type MainLauncher()
        {
            return App.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
        }

        public static Type AppType(string name)
        {
            return App.GetTypes().FirstOrDefault(t => t.Name == name);
        }

        public static void Launch()
        {
            Application.StartActivity(MainLauncher());
        }

        // ---- activities ----

        internal static void StartActivity(Intent intent)
        {
            Post(() => Create(intent));
        }

        private static void Create(Intent intent)
        {
            var flags = intent.Flags;
            Activity previous;
            lock (Stack)
            {
                if ((flags & ActivityFlags.ClearTop) != 0)
                {
                    var existing = Stack.FindLastIndex(a => a.GetType() == intent.Component);
                    if (existing >= 0)
                    {
                        foreach (var above in Stack.Skip(existing + 1).Reverse().ToList())
                            Remove(above);
                        if ((flags & ActivityFlags.SingleTop) != 0)
                        {
                            // The kept activity is only resumed: its Intent stays the old one and
                            // nothing receives the new intent. Android calls onNewIntent on it in
                            // this case.
                            Stack[existing].Resume();
                            return;
                        }
                        Remove(Stack[existing]);
                    }
                }
                previous = Stack.LastOrDefault();
            }
            var activity = (Activity)Activator.CreateInstance(intent.Component, true);
            activity.Intent = intent;
            previous?.Pause();
            lock (Stack)
            {
                if (previous != null && previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Remove(previous);
                Stack.Add(activity);
            }
            activity.Create();
            if (!activity.IsFinishing)
                activity.Resume();
        }

        private static void Remove(Activity activity)
        {
            if (activity.Resumed)
                activity.Pause();
            activity.IsFinishing = true;
            Stack.Remove(activity);
            lock (Dialogs) Dialogs.RemoveAll(d => d.Owner == activity);
        }

        internal static void Finish(Activity activity)
        {
            Post(() =>
            {
                bool wasTop;
                lock (Stack)
                {
                    if (!Stack.Contains(activity))
                        return;
                    wasTop = Stack.LastOrDefault() == activity;
                    Remove(activity);
                }
                if (wasTop)
                    Top?.Resume();
            });
        }

        // ---- resources ----

        internal static readonly Dictionary<string, Dictionary<string, int>> Resources = new Dictionary<string, Dictionary<string, int>>();

        /// <summary>All the names of one kind of resource (Layout, Id, String, Drawable, ...).</summary>
        public static Dictionary<string, int> ResourceClass(string kind)
        {
            lock (Resources)
            {
                if (!Resources.TryGetValue(kind, out var map))
                {
                    // Names match without regard to case here, while Android resource names are
                    // case sensitive.
                    map = new Dictionary<string, int>(StringComparer.OrdinalIgnoreCase);
                    var type = App.GetTypes().FirstOrDefault(t => t.Name == "Resource" && t.DeclaringType == null)?.GetNestedType(kind);
                    if (type != null)
                        foreach (var f in type.GetFields(BindingFlags.Public | BindingFlags.Static))
                            map[f.Name] = (int)f.GetValue(null);
                    foreach (var f in typeof(Android.Resource).GetNestedType(kind)?.GetFields() ?? new FieldInfo[0])
                        map["android:" + f.Name] = (int)f.GetValue(null);
                    Resources[kind] = map;
                }
                return map;
            }
        }

        public static int Id(string kind, string name)
        {
            return ResourceClass(kind).TryGetValue(name, out var id) ? id : 0;
        }

        public static string Name(string kind, int id)
        {
            return ResourceClass(kind).FirstOrDefault(p => p.Value == id).Key;
        }

        public static string GetString(int id)
        {
            var name = Name("String", id) ?? throw new Android.Content.Res.Resources.NotFoundException("String resource ID #0x" + id.ToString("x"));
            return Strings().TryGetValue(name, out var text) ? text : name;
        }

        private static Dictionary<string, string> strings;

        private static Dictionary<string, string> Strings()
        {
            if (strings == null)
            {
                var map = new Dictionary<string, string>();
                // Only the default values folder is read, with no locale or other qualified
                // folders, and only the \' and \n escapes are undone. Android picks the folder by
                // configuration and handles more escapes and quoting.
                foreach (var file in Directory.GetFiles(Path.Combine(ResourcesFolder, "values"), "*.xml"))
                    foreach (var s in XDocument.Load(file).Root.Elements("string"))
                        map[(string)s.Attribute("name")] = s.Value.Replace("\\'", "'").Replace("\\n", "\n");
                strings = map;
            }
            return strings;
        }

        public static string ResourceFile(string folder, string name, string extension)
        {
            var dir = Path.Combine(ResourcesFolder, folder);
            return Directory.Exists(dir)
                ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) && f.EndsWith(extension))
                : null;
        }
    }
}
