// Stand-in for the Android host: views, layout inflation from the app's Resources/layout/*.axml,
// options menus from Resources/menu/*.xml (Android.Views, Android.Text).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using AndroidHost;

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string text)
        {
            Text = text;
        }

        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Views
{
    public enum ViewStates
    {
        Visible = 0,
        Invisible = 4,
        Gone = 8,
    }

    public class InflateException : Exception
    {
    }

    public interface IViewParent
    {
    }

    public enum MotionEventActions
    {
        Down = 0,
        Up = 1,
    }

    public class MotionEvent : Java.Lang.Object
    {
        public MotionEventActions Action { get; internal set; }
    }

    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public Context Context { get; }

        public int Id { get; set; }

        public IViewParent Parent => ParentGroup;

        internal ViewGroup ParentGroup { get; set; }

        public ViewStates Visibility { get; set; }

        /// <summary>What the background shows (a drawable or colour name).</summary>
        public string Background { get; private set; }

        public event EventHandler Click;

        public event EventHandler<TouchEventArgs> Touch;

        public bool CallOnClick()
        {
            if (Click == null)
                return false;
            Click(this, EventArgs.Empty);
            return true;
        }

        /// <summary>A tap: the touch listener takes its press and release when there is one, else the click.</summary>
        public void Tap()
        {
            if (Touch != null)
            {
                Touch(this, new TouchEventArgs(true, new MotionEvent { Action = MotionEventActions.Down }));
                Touch(this, new TouchEventArgs(true, new MotionEvent { Action = MotionEventActions.Up }));
            }
            else
                CallOnClick();
        }

        public void SetBackgroundResource(int resid)
        {
            Background = "@drawable/" + Device.Name("Drawable", resid);
        }

        public virtual void SetBackgroundColor(Android.Graphics.Color color)
        {
            Background = color.ToString();
        }

        public bool Post(Action action)
        {
            Device.Post(action);
            return true;
        }

        public T FindViewById<T>(int id) where T : View
        {
            return (T)FindViewById(id);
        }

        public View FindViewById(int id)
        {
            return Find(id);
        }

        internal virtual View Find(int id)
        {
            return Id == id ? this : null;
        }

        /// <summary>The views that the screen lists under this one.</summary>
        public virtual IEnumerable<View> Children => Enumerable.Empty<View>();

        /// <summary>What the screen prints for this view (besides its id and type).</summary>
        public virtual string Describe() => null;

        public class TouchEventArgs : EventArgs
        {
            public TouchEventArgs(bool handled, MotionEvent e)
            {
                Handled = handled;
                Event = e;
            }

            public bool Handled { get; set; }

            public MotionEvent Event { get; }
        }
    }

    public class ViewGroup : View, IViewParent
    {
        private readonly List<View> children = new List<View>();

        public ViewGroup(Context context) : base(context)
        {
        }

        public virtual void AddView(View child)
        {
            // A child that already has a parent is moved here, detached from its old parent first;
            // Android throws IllegalStateException instead and expects the caller to remove the
            // child itself.
            child.ParentGroup?.RemoveView(child);
            children.Add(child);
            child.ParentGroup = this;
        }

        public virtual void RemoveView(View view)
        {
            if (children.Remove(view))
                view.ParentGroup = null;
        }

        public override IEnumerable<View> Children => children;

        internal override View Find(int id)
        {
            return base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);
        }

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;

            /// <summary>
            /// The width and height are ignored in this stub, while Android keeps them as the Width
            /// and Height of the parameters.
            /// </summary>
            public LayoutParams(int width, int height)
            {
            }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        private readonly Context context;

        private LayoutInflater(Context context)
        {
            this.context = context;
        }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public View Inflate(int resource, ViewGroup root)
        {
            return Inflate(resource, root, root != null);
        }

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            // A layout id with no registered name, or with no file, ends in InflateException here,
            // where Android throws Resources.NotFoundException.
            var view = Framework(resource) ?? Build(Load(Device.Name("Layout", resource) ?? throw new InflateException()));
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        private static XElement Load(string name)
        {
            var file = Device.ResourceFile("layout", name, ".axml") ?? throw new InflateException();
            return XDocument.Load(file).Root;
        }

        private View Framework(int resource)
        {
            switch (resource)
            {
                case Android.Resource.Layout.SimpleListItem1:
                case Android.Resource.Layout.SimpleSpinnerItem:
                case Android.Resource.Layout.SimpleSpinnerDropDownItem:
                    return new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text1 };
                case Android.Resource.Layout.SimpleListItem2:
                    var two = new Android.Widget.LinearLayout(context);
                    two.AddView(new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text1 });
                    two.AddView(new Android.Widget.TextView(context) { Id = Android.Resource.Id.Text2 });
                    return two;
                default:
                    return null;
            }
        }

        internal static string Attr(XElement e, string name)
        {
            return (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == name);
        }

        internal static string Text(string value)
        {
            return value != null && value.StartsWith("@string/") ? Device.GetString(Device.Id("String", value.Substring(8))) : value;
        }

        internal static int IdOf(string value)
        {
            return value == null ? 0 : Device.Id("Id", value.Substring(value.IndexOf('/') + 1));
        }

        /// <summary>The host type that an element or a class attribute names.</summary>
        internal static Type TypeOf(string name)
        {
            var types = typeof(View).Assembly.GetTypes();
            if (name.Contains('.'))
            {
                var wanted = name.StartsWith("com.google.") ? name.Substring(11) : name;
                return types.First(t => string.Equals(t.FullName, wanted, StringComparison.OrdinalIgnoreCase));
            }
            return types.First(t => t.Name == name && (t.Namespace == "Android.Widget" || t.Namespace == "Android.Views"));
        }

        private View Build(XElement e)
        {
            var tag = e.Name.LocalName;
            if (tag == "include")
            {
                var included = Build(Load(Attr(e, "layout").Substring(8)));
                if (Attr(e, "id") != null)
                    included.Id = IdOf(Attr(e, "id"));
                return included;
            }
            View view;
            if (tag == "fragment")
            {
                var fragment = (Android.App.Fragment)Activator.CreateInstance(TypeOf(Attr(e, "class") ?? Attr(e, "name")));
                view = new Android.Widget.FrameLayout(context) { Fragment = fragment };
                (context as Android.App.Activity)?.FragmentManager.Add(IdOf(Attr(e, "id")), fragment);
            }
            else
            {
                view = (View)Activator.CreateInstance(TypeOf(tag), context);
            }
            view.Id = IdOf(Attr(e, "id"));
            switch (Attr(e, "visibility"))
            {
                case "gone":
                    view.Visibility = ViewStates.Gone;
                    break;
                case "invisible":
                    view.Visibility = ViewStates.Invisible;
                    break;
            }
            if (view is Android.Widget.TextView text)
            {
                text.Text = Text(Attr(e, "text")) ?? "";
                text.Hint = Text(Attr(e, "hint"));
            }
            if (view is Android.Widget.ImageView image && Attr(e, "src") is string src && src.StartsWith("@drawable/"))
                image.SetImageResource(Device.Id("Drawable", src.Substring(10)));
            if (view is ViewGroup group)
                foreach (var child in e.Elements())
                    group.AddView(Build(child));
            return view;
        }
    }

    public interface IMenu
    {
        IMenuItem FindItem(int id);

        int Size();

        IMenuItem GetItem(int index);
    }

    public interface IMenuItem
    {
        int ItemId { get; }

        string TitleFormatted { get; }

        View ActionView { get; }
    }

    internal class Menu : Java.Lang.Object, IMenu
    {
        internal readonly List<MenuItem> Items = new List<MenuItem>();

        public Menu(Context context)
        {
        }

        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);

        public int Size() => Items.Count;

        public IMenuItem GetItem(int index) => Items[index];
    }

    public class MenuItem : Java.Lang.Object, IMenuItem
    {
        public int ItemId { get; set; }

        public string TitleFormatted { get; set; }

        public View ActionView { get; set; }

        public Android.Support.V4.View.MenuItemCompat.IOnActionExpandListener ExpandListener { get; set; }
    }

    public class MenuInflater : Java.Lang.Object
    {
        private readonly Context context;

        public MenuInflater(Context context)
        {
            this.context = context;
        }

        public void Inflate(int menuRes, IMenu menu)
        {
            var file = Device.ResourceFile("menu", Device.Name("Menu", menuRes), ".xml") ?? throw new InflateException();
            // Every item element is collected into one flat list, including those under a nested
            // menu, so group and submenu structure is lost; Android builds a SubMenu for nested
            // items.
            foreach (var e in XDocument.Load(file).Descendants().Where(x => x.Name.LocalName == "item"))
            {
                var actionView = LayoutInflater.Attr(e, "actionViewClass");
                ((Menu)menu).Items.Add(new MenuItem
                {
                    ItemId = LayoutInflater.IdOf(LayoutInflater.Attr(e, "id")),
                    TitleFormatted = LayoutInflater.Text(LayoutInflater.Attr(e, "title")),
                    ActionView = actionView == null ? null : (View)Activator.CreateInstance(LayoutInflater.TypeOf(actionView), context),
                });
            }
        }
    }
}
