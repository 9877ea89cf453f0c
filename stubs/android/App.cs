// Stand-in for the Android host: activities, dialogs, services, notifications and the platform
// fragment manager (Android.App).
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidHost;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public Android.Content.PM.ScreenOrientation ScreenOrientation { get; set; }
        public string Theme { get; set; }
        public string Icon { get; set; }
        public bool NoHistory { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
        }
    }

    public class Application : ContextWrapper
    {
        public override Context ApplicationContext => this;
    }

    public class Activity : ContextWrapper
    {
        private bool menuCreated;

        public Intent Intent { get; set; }

        public bool IsFinishing { get; internal set; }

        internal bool Resumed { get; private set; }

        /// <summary>The root of the content view (null before SetContentView).</summary>
        public View ContentView { get; private set; }

        public IMenu OptionsMenu { get; private set; }

        public LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public MenuInflater MenuInflater => new MenuInflater(this);

        public FragmentManager FragmentManager { get; } = new FragmentManager();

        public virtual string Title => LayoutInflater.Text((GetType().GetCustomAttributes(typeof(ActivityAttribute), false) is ActivityAttribute[] a && a.Length > 0 ? a[0].Label : null) ?? GetType().Name);

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        public virtual bool OnCreateOptionsMenu(IMenu menu)
        {
            return true;
        }

        public virtual bool OnOptionsItemSelected(IMenuItem item)
        {
            return false;
        }

        public virtual void OnBackPressed()
        {
            Finish();
        }

        internal void Create()
        {
            OnCreate(null);
        }

        internal void Resume()
        {
            Resumed = true;
            OnResume();
            if (!menuCreated)
            {
                menuCreated = true;
                OptionsMenu = new Menu(this);
                OnCreateOptionsMenu(OptionsMenu);
            }
        }

        internal void Pause()
        {
            Resumed = false;
            OnPause();
        }

        public void Finish()
        {
            IsFinishing = true;
            Device.Finish(this);
        }

        public void SetContentView(int layoutResID)
        {
            ContentView = LayoutInflater.Inflate(layoutResID, null);
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)ContentView?.FindViewById(id);
        }

        public View FindViewById(int id)
        {
            return ContentView?.FindViewById(id);
        }

        public void RunOnUiThread(Action action)
        {
            if (Device.OnUiThread)
                action();
            else
                Device.Post(action);
        }

        /// <summary>
        /// Does nothing in this stub, whereas Android applies the given enter and exit animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim)
        {
        }
    }

    public class Fragment : Java.Lang.Object
    {
    }

    public class FragmentManager : Java.Lang.Object
    {
        private readonly Dictionary<int, Fragment> fragments = new Dictionary<int, Fragment>();

        internal void Add(int id, Fragment fragment) => fragments[id] = fragment;

        internal IEnumerable<Fragment> All => fragments.Values;

        public Fragment FindFragmentById(int id) => fragments.TryGetValue(id, out var f) ? f : null;
    }

    public enum ProgressDialogStyle
    {
        Spinner = 0,
        Horizontal = 1,
    }

    public class Dialog : Java.Lang.Object
    {
        public Dialog(Context context)
        {
            Owner = context as Activity ?? Device.Top;
        }

        internal Activity Owner { get; }

        public void Show()
        {
            lock (Device.Dialogs)
            {
                Device.Dialogs.Remove(this);
                Device.Dialogs.Add(this);
            }
        }

        public void Dismiss()
        {
            lock (Device.Dialogs) Device.Dialogs.Remove(this);
        }
    }

    public class AlertDialog : Dialog
    {
        public const int ButtonPositive = -1;
        public const int ButtonNegative = -2;
        public const int ButtonNeutral = -3;

        internal readonly SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons =
            new SortedDictionary<int, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

        public AlertDialog(Context context) : base(context)
        {
        }

        public string Title { get; private set; }

        public string Message { get; private set; }

        public View View { get; internal set; }

        public void SetTitle(string title) => Title = title;

        public void SetMessage(string message) => Message = message;

        public void SetButton(string text, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons[ButtonPositive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
        }

        private readonly Dictionary<int, Android.Widget.Button> buttonViews = new Dictionary<int, Android.Widget.Button>();

        public Android.Widget.Button GetButton(int whichButton)
        {
            if (!buttonViews.TryGetValue(whichButton, out var button))
                buttonViews[whichButton] = button = new Android.Widget.Button(Owner);
            return button;
        }

        /// <summary>Presses a button: a click handler set on its view takes the press alone; else its handler runs, then the dialog goes away.</summary>
        public void Press(int which)
        {
            if (buttonViews.TryGetValue(which, out var view) && view.CallOnClick())
                return;
            var handler = Buttons[which].Value;
            Dismiss();
            handler?.Invoke(this, new DialogClickEventArgs(which));
        }

        public class Builder : Java.Lang.Object
        {
            private readonly AlertDialog dialog;

            public Builder(Context context)
            {
                dialog = new AlertDialog(context);
            }

            public Builder SetTitle(string title)
            {
                dialog.Title = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                dialog.Message = message;
                return this;
            }

            public Builder SetView(View view)
            {
                dialog.View = view;
                return this;
            }

            /// <summary>
            /// The flag is ignored in this stub; on Android it decides whether the back key can
            /// cancel the dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable)
            {
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonPositive, text, handler);

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonNegative, text, handler);

            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(ButtonNeutral, text, handler);

            private Builder Button(int which, string text, EventHandler<DialogClickEventArgs> handler)
            {
                dialog.Buttons[which] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            /// <summary>
            /// Returns the same dialog on every call, unlike Android, where each Create builds a
            /// new AlertDialog.
            /// </summary>
            public AlertDialog Create() => dialog;

            public AlertDialog Show()
            {
                dialog.Show();
                return dialog;
            }
        }
    }

    public class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context)
        {
        }

        /// <summary>
        /// The indeterminate argument is ignored in this stub; Android applies it to the progress
        /// bar.
        /// </summary>
        public static ProgressDialog Show(Context context, string title, string message, bool indeterminate)
        {
            var dialog = new ProgressDialog(context);
            dialog.SetTitle(title);
            dialog.SetMessage(message);
            dialog.Show();
            return dialog;
        }

        /// <summary>
        /// Empty in this stub; on Android it switches between a spinner and a horizontal bar.
        /// </summary>
        public void SetProgressStyle(ProgressDialogStyle style)
        {
        }
    }

    public abstract class Service : ContextWrapper
    {
        internal virtual void Start(Intent intent)
        {
        }
    }

    public abstract class IntentService : Service
    {
        protected IntentService(string name)
        {
        }

        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>
        /// OnHandleIntent runs at once on the caller's thread in this stub, while Android runs it
        /// on the service's worker thread.
        /// </summary>
        internal override void Start(Intent intent) => OnHandleIntent(intent);
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 0x08000000,
        OneShot = 0x40000000,
    }

    public class PendingIntent : Java.Lang.Object
    {
        private static readonly List<PendingIntent> live = new List<PendingIntent>();
        private int requestCode;
        private PendingIntentFlags flags;
        private Intent intent;

        /// <summary>As on Android, the same request code and target give back the live one; only UpdateCurrent replaces its extras.</summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            lock (live)
            {
                var p = live.Find(l => l.requestCode == requestCode && l.intent.Component == intent.Component);
                if (p == null)
                    live.Add(p = new PendingIntent { requestCode = requestCode, flags = flags, intent = intent });
                else if (flags.HasFlag(PendingIntentFlags.UpdateCurrent))
                {
                    p.intent.Extras.Values.Clear();
                    foreach (var e in intent.Extras.Values)
                        p.intent.Extras.Values[e.Key] = e.Value;
                }
                return p;
            }
        }

        /// <summary>Fires the intent, as tapping its notification does; a OneShot one is then cancelled.</summary>
        public void Send()
        {
            if (flags.HasFlag(PendingIntentFlags.OneShot))
                lock (live) live.Remove(this);
            Device.Application.StartActivity(intent);
        }
    }

    [Flags]
    public enum NotificationDefaults
    {
        Sound = 1,
        Vibrate = 2,
    }

    public class Notification : Java.Lang.Object
    {
        public int Id { get; internal set; }
        public string Title { get; private set; }
        public string Text { get; private set; }
        public PendingIntent ContentIntent { get; private set; }
        public bool AutoCancel { get; private set; }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification n = new Notification();

            public Builder(Context context)
            {
            }

            /// <summary>
            /// The icon is not kept in this stub, as SetDefaults and SetWhen below also drop their
            /// values.
            /// </summary>
            public Builder SetSmallIcon(int icon) => this;

            public Builder SetContentTitle(string title)
            {
                n.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                n.Text = text;
                return this;
            }

            public Builder SetAutoCancel(bool autoCancel)
            {
                n.AutoCancel = autoCancel;
                return this;
            }

            public Builder SetDefaults(NotificationDefaults defaults) => this;

            public Builder SetContentIntent(PendingIntent intent)
            {
                n.ContentIntent = intent;
                return this;
            }

            public Builder SetWhen(long when) => this;

            public Notification Build() => n;
        }
    }

    public class NotificationManager : Java.Lang.Object
    {
        public void Notify(int id, Notification notification)
        {
            notification.Id = id;
            lock (Device.Notifications)
            {
                // As on Android, a notification with the same id replaces the one posted before.
                Device.Notifications.RemoveAll(n => n.Id == id);
                Device.Notifications.Add(notification);
            }
        }
    }
}
