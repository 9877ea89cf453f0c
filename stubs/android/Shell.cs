// Stand-in for the Android host: the device shell. It prints the screen and takes one command a
// line (taps, typing, list rows, menus, dialogs, Back, pushes, network and GPS), as a person or
// `adb shell` would use a device.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace AndroidHost
{
    public static class Shell
    {
        private static int toastsShown;
        private static List<Notification> notificationsShown = new List<Notification>();
        private static View infoWindow;

        /// <summary>Reads commands until `quit` or the end of input, printing the screen after each.</summary>
        public static void Run(TextReader input, TextWriter output)
        {
            Device.RunUntilQuiet();
            output.Write(Screen());
            string line;
            while ((line = input.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim().Length == 0)
                    continue;
                output.WriteLine("> " + line.Trim());
                try
                {
                    Execute(line);
                }
                catch (Exception e)
                {
                    output.WriteLine("! " + e.Message);
                }
                Device.RunUntilQuiet(line.Trim() == "wait" ? 2000 : 400);
                output.Write(Screen());
            }
        }

        /// <summary>Carries out one shell command (see the README for the list).</summary>
        public static void Execute(string line)
        {
            var parts = line.Trim().Split(' ', 2);
            var arg = parts.Length > 1 ? parts[1].Trim() : "";
            var args = arg.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var top = Device.Top;
            switch (parts[0])
            {
                case "click":
                    Find<View>(arg).Tap();
                    break;
                case "type":
                    Find<EditText>(args[0]).Text = arg.Substring(args[0].Length).Trim();
                    break;
                case "row":
                    var list = Find<AdapterView>(args[0]);
                    var pos = int.Parse(args[1]);
                    var row = list.Rows[pos];
                    if (args.Length > 2)
                        ById<View>(row, args[2]).Tap();
                    else
                        list.PerformItemClick(row, pos, pos);
                    break;
                case "spinner":
                    Find<Spinner>(args[0]).SetSelection(int.Parse(args[1]));
                    break;
                case "rate":
                    Find<RatingBar>(args[0]).Rating = float.Parse(args[1], CultureInfo.InvariantCulture);
                    break;
                case "menu":
                    var item = arg == "home"
                        ? new MenuItem { ItemId = Android.Resource.Id.Home }
                        : top.OptionsMenu?.FindItem(Device.Id("Id", arg)) ?? throw new ArgumentException("no menu item " + arg);
                    top.OnOptionsItemSelected(item);
                    break;
                case "search":
                    var searchItem = (MenuItem)Enumerable.Range(0, top.OptionsMenu?.Size() ?? 0).Select(i => top.OptionsMenu.GetItem(i))
                        .FirstOrDefault(i => i.ActionView is Android.Support.V7.Widget.SearchView) ?? throw new ArgumentException("no search");
                    searchItem.ExpandListener?.OnMenuItemActionExpand(searchItem);
                    ((Android.Support.V7.Widget.SearchView)searchItem.ActionView).SetQuery(arg, false);
                    break;
                case "dialog":
                    var which = arg == "positive" ? AlertDialog.ButtonPositive : arg == "negative" ? AlertDialog.ButtonNegative : AlertDialog.ButtonNeutral;
                    var dialog = TopDialog() as AlertDialog ?? throw new ArgumentException("no dialog");
                    dialog.Press(which);
                    break;
                case "tab":
                    All(top.ContentView).OfType<com.refractored.PagerSlidingTabStrip>().First().SelectTab(int.Parse(arg));
                    break;
                case "back":
                    top.OnBackPressed();
                    break;
                case "marker":
                    var map = top.FragmentManager.All.OfType<Android.Gms.Maps.MapFragment>().LastOrDefault()?.Map ?? throw new ArgumentException("no map");
                    var marker = map.Markers.FirstOrDefault(m => m.Title == arg) ?? throw new ArgumentException("no marker " + arg);
                    infoWindow = map.InfoWindowAdapter?.GetInfoContents(marker);
                    map.ClickInfoWindow(marker);
                    break;
                case "push":
                    var bundle = new Bundle();
                    bundle.PutString("message", arg);
                    var listener = (Android.Gms.Gcm.GcmListenerService)Service<Android.Gms.Gcm.GcmListenerService>();
                    new Thread(() => listener.OnMessageReceived("/topics/global", bundle)) { IsBackground = true }.Start();
                    break;
                case "tokenrefresh":
                    var refresh = (Android.Gms.Gcm.Iid.InstanceIDListenerService)Service<Android.Gms.Gcm.Iid.InstanceIDListenerService>();
                    new Thread(refresh.OnTokenRefresh) { IsBackground = true }.Start();
                    break;
                case "notification":
                    Notification n;
                    lock (Device.Notifications)
                    {
                        n = Device.Notifications.LastOrDefault() ?? throw new ArgumentException("no notification");
                        if (n.AutoCancel)
                            Device.Notifications.Remove(n);
                    }
                    n.ContentIntent?.Send();
                    break;
                case "network":
                    Device.Network = arg == "on";
                    break;
                case "gps":
                    Device.Position = arg == "off" ? null : new[] { double.Parse(args[0], CultureInfo.InvariantCulture), double.Parse(args[1], CultureInfo.InvariantCulture) };
                    break;
                case "start":
                    Device.Application.StartActivity(new Intent(Device.Application, Device.AppType(arg) ?? throw new ArgumentException("no activity " + arg)));
                    break;
                case "screen":
                case "wait":
                    break;
                default:
                    throw new ArgumentException("unknown command " + parts[0]);
            }
        }

        private static object Service<T>()
        {
            return Activator.CreateInstance(Device.App.GetTypes().First(t => typeof(T).IsAssignableFrom(t)), true);
        }

        public static Dialog TopDialog()
        {
            var top = Device.Top;
            lock (Device.Dialogs) return Device.Dialogs.LastOrDefault(d => d.Owner == top);
        }

        /// <summary>The view with that id name: in the top dialog's view first, then on the screen.</summary>
        public static T Find<T>(string idName) where T : View
        {
            var top = Device.Top;
            var roots = new[] { (TopDialog() as AlertDialog)?.View, top?.ContentView, (top as Android.Support.V7.App.AppCompatActivity)?.SupportActionBar.CustomView };
            foreach (var root in roots.Where(r => r != null))
                if (ById<T>(root, idName, false) is T found)
                    return found;
            throw new ArgumentException("no view " + idName + " on screen");
        }

        private static T ById<T>(View root, string idName, bool required = true) where T : View
        {
            var id = Device.Id("Id", idName);
            var view = id == 0 ? null : All(root).FirstOrDefault(v => v.Id == id && v is T && v.Visibility != ViewStates.Gone) as T;
            if (view == null && required)
                throw new ArgumentException("no view " + idName);
            return view;
        }

        private static IEnumerable<View> All(View root)
        {
            if (root == null)
                yield break;
            yield return root;
            foreach (var child in root.Children)
                foreach (var v in All(child))
                    yield return v;
        }

        /// <summary>The screen as text: activity, action bar, menu, views, dialog, toasts, notifications.</summary>
        public static string Screen()
        {
            var s = new StringBuilder();
            var top = Device.Top;
            s.AppendLine("==== " + (top?.GetType().Name ?? "(home screen)"));
            if (top is Android.Support.V7.App.AppCompatActivity compat)
            {
                var bar = compat.SupportActionBar;
                s.AppendLine("  title: " + bar.Title + (bar.Subtitle != null ? " | " + bar.Subtitle : ""));
                if (bar.CustomView != null)
                    Tree(s, bar.CustomView, 2);
            }
            if (top?.OptionsMenu != null && top.OptionsMenu.Size() > 0)
                s.AppendLine("  menu: " + string.Join(", ", Enumerable.Range(0, top.OptionsMenu.Size()).Select(i => top.OptionsMenu.GetItem(i))
                    .Select(i => Device.Name("Id", i.ItemId) + " \"" + i.TitleFormatted + "\"")));
            if (top?.ContentView != null)
                Tree(s, top.ContentView, 2);
            if (infoWindow != null)
            {
                s.AppendLine("  info window:");
                Tree(s, infoWindow, 4);
                infoWindow = null;
            }
            if (TopDialog() is AlertDialog d)
            {
                s.AppendLine("  dialog" + (d is ProgressDialog ? " (progress)" : "") + ": " + d.Title + (d.Message != null ? " — " + d.Message : ""));
                if (d.View != null)
                    Tree(s, d.View, 4);
                if (d.Buttons.Count > 0)
                    s.AppendLine("    buttons: " + string.Join(", ", d.Buttons.Select(b => (b.Key == AlertDialog.ButtonPositive ? "positive" : b.Key == AlertDialog.ButtonNegative ? "negative" : "neutral") + " \"" + b.Value.Key + "\"")));
            }
            lock (Device.Toasts)
            {
                foreach (var t in Device.Toasts.Skip(toastsShown))
                    s.AppendLine("  toast: " + t);
                toastsShown = Device.Toasts.Count;
            }
            lock (Device.Notifications)
            {
                foreach (var n in Device.Notifications.Except(notificationsShown))
                    s.AppendLine("  notification: " + n.Title + " — " + n.Text);
                notificationsShown = Device.Notifications.ToList();
            }
            return s.ToString();
        }

        private static void Tree(StringBuilder s, View view, int indent)
        {
            if (view.Visibility == ViewStates.Gone)
                return;
            var name = view.Id != 0 ? Device.Name("Id", view.Id) ?? "#" + view.Id : null;
            var text = view.Describe();
            var shown = name != null || text != null;
            if (shown)
            {
                s.Append(' ', indent).Append(name ?? "-").Append(" (").Append(view.GetType().Name).Append(')');
                if (text != null)
                    s.Append(' ').Append(text);
                if (view.Visibility == ViewStates.Invisible)
                    s.Append(" (invisible)");
                if (view.Background != null)
                    s.Append(" bg=").Append(view.Background);
                s.AppendLine();
            }
            var inner = shown ? indent + 2 : indent;
            if (view is AdapterView list)
            {
                for (var i = 0; i < list.Rows.Count; i++)
                {
                    s.Append(' ', inner).AppendLine("row " + i + ":");
                    Tree(s, list.Rows[i], inner + 2);
                }
                return;
            }
            foreach (var child in view.Children)
                Tree(s, child, inner);
        }
    }
}
