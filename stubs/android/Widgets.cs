// Stand-in for the Android host: the widgets, adapters, filters and toasts (Android.Widget).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Views;
using AndroidHost;

namespace Android.Widget
{
    public class TextView : View
    {
        private string text = "";

        public TextView(Context context) : base(context)
        {
        }

        public string Text
        {
            get => text;
            set
            {
                text = value ?? "";
                TextChanged?.Invoke(this, new Android.Text.TextChangedEventArgs(text));
            }
        }

        public string Hint { get; set; }

        public string Error { get; set; }

        /// <summary>The drawable shown at the end of the text (SetCompoundDrawables...).</summary>
        public Drawable EndDrawable { get; private set; }

        public event EventHandler<Android.Text.TextChangedEventArgs> TextChanged;

        public int Length() => text.Length;

        /// <summary>
        /// Only the end drawable is kept, and start, top and bottom are dropped, unlike Android,
        /// which draws all four.
        /// </summary>
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom)
        {
            EndDrawable = end;
        }

        public override string Describe()
        {
            return "\"" + text + "\"" + (Error != null ? " error=\"" + Error + "\"" : "") + (EndDrawable != null ? " [" + EndDrawable + "]" : "");
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context)
        {
        }

        public int ResourceId { get; private set; }

        public Drawable Drawable { get; private set; }

        public void SetImageResource(int resId)
        {
            ResourceId = resId;
            Drawable = null;
        }

        public void SetImageDrawable(Drawable drawable)
        {
            ResourceId = 0;
            Drawable = drawable;
        }

        public override string Describe()
        {
            return Drawable != null ? "[" + Drawable + "]" : ResourceId != 0 ? "[@drawable/" + (Device.Name("Drawable", ResourceId) ?? Device.Name("Mipmap", ResourceId)) + "]" : null;
        }
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context)
        {
        }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context)
        {
        }
    }

    public class ScrollView : ViewGroup
    {
        public ScrollView(Context context) : base(context)
        {
        }
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context)
        {
        }

        /// <summary>The fragment that a layout's &lt;fragment&gt; element put here.</summary>
        public Android.App.Fragment Fragment { get; internal set; }

        public override string Describe() => Fragment?.ToString();
    }

    public class RatingBar : View
    {
        public RatingBar(Context context) : base(context)
        {
        }

        public float Rating { get; set; }

        public override string Describe() => "rating=" + Rating;
    }

    public class ShareActionProvider : Java.Lang.Object
    {
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1,
    }

    public class Toast : Java.Lang.Object
    {
        private string text;

        /// <summary>
        /// The duration is ignored in this stub, and so is the context; Android shows the toast for
        /// a short or a long time to match.
        /// </summary>
        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast { text = text };
        }

        public static Toast MakeText(Context context, int resId, ToastLength duration)
        {
            return new Toast { text = Device.GetString(resId) };
        }

        public void Show()
        {
            Device.Toast(text);
        }
    }

    public interface IAdapter
    {
        int Count { get; }

        Java.Lang.Object GetItem(int position);

        long GetItemId(int position);

        View GetView(int position, View convertView, ViewGroup parent);
    }

    public interface IListAdapter : IAdapter
    {
    }

    public interface ISpinnerAdapter : IAdapter
    {
    }

    public interface IFilterable
    {
        Filter Filter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        internal event Action Changed;

        public abstract int Count { get; }

        public abstract Java.Lang.Object GetItem(int position);

        public abstract long GetItemId(int position);

        public abstract View GetView(int position, View convertView, ViewGroup parent);

        public virtual void NotifyDataSetChanged()
        {
            Changed?.Invoke();
        }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
    }

    public class ArrayAdapter : BaseAdapter
    {
        private readonly Context context;
        private readonly int resource;
        private readonly IList items;

        public ArrayAdapter(Context context, int textViewResourceId, IList objects)
        {
            this.context = context;
            resource = textViewResourceId;
            items = objects;
        }

        public override int Count => items.Count;

        public override Java.Lang.Object GetItem(int position) => new Java.Lang.String(items[position]?.ToString());

        public override long GetItemId(int position) => position;

        /// <summary>
        /// A new row is inflated on every call and convertView is never reused, where Android's
        /// ArrayAdapter recycles a convertView that is passed in.
        /// </summary>
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = LayoutInflater.From(context).Inflate(resource, null);
            ((TextView)view.FindViewById(Android.Resource.Id.Text1)).Text = items[position]?.ToString();
            return view;
        }

        /// <summary>
        /// Empty body: the layout id is dropped, while Android uses it to build the rows of the
        /// open drop-down list.
        /// </summary>
        public void SetDropDownViewResource(int resource)
        {
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects) : base(context, textViewResourceId, (IList)objects)
        {
        }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);

        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);

        /// <summary>Filters on a worker thread and publishes the results on the UI thread.</summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint)
        {
            new System.Threading.Thread(() =>
            {
                var results = PerformFiltering(constraint);
                Device.Post(() => PublishResults(constraint, results));
            }) { IsBackground = true }.Start();
        }

        public void InvokeFilter(string constraint)
        {
            InvokeFilter(constraint == null ? null : new Java.Lang.String(constraint));
        }

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }

            public int Count { get; set; }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        private IAdapter adapter;

        protected AdapterView(Context context) : base(context)
        {
        }

        /// <summary>The rows the adapter gave, one a position.</summary>
        public List<View> Rows { get; } = new List<View>();

        protected IAdapter RawAdapter
        {
            get => adapter;
            set
            {
                if (adapter is BaseAdapter old)
                    old.Changed -= RefreshLater;
                adapter = value;
                if (adapter is BaseAdapter now)
                    now.Changed += RefreshLater;
                Refresh();
            }
        }

        /// <summary>NotifyDataSetChanged only asks for a layout: the rows are rebuilt on the UI thread after the caller returns.</summary>
        private void RefreshLater() => Device.Post(Refresh);

        internal void Refresh()
        {
            Rows.Clear();
            // Every position gets its row at once, while Android's ListView only builds the rows
            // that fit on screen.
            for (var i = 0; adapter != null && i < adapter.Count; i++)
            {
                var row = adapter.GetView(i, null, this);
                row.ParentGroup = this;
                Rows.Add(row);
            }
        }

        public override IEnumerable<View> Children => Rows;

        internal override View Find(int id) => Id == id ? this : null;

        public Java.Lang.Object GetItemAtPosition(int position) => adapter.GetItem(position);

        public event EventHandler<ItemClickEventArgs> ItemClick;

        public bool PerformItemClick(View view, int position, long id)
        {
            if (ItemClick == null)
                return false;
            ItemClick(this, new ItemClickEventArgs(this, view, position, id));
            return true;
        }

        public class ItemClickEventArgs : EventArgs
        {
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id)
            {
                Parent = parent;
                View = view;
                Position = position;
                Id = id;
            }

            public AdapterView Parent { get; }
            public View View { get; }
            public int Position { get; }
            public long Id { get; }
        }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context)
        {
        }

        public IListAdapter Adapter
        {
            get => (IListAdapter)RawAdapter;
            set => RawAdapter = value;
        }
    }

    public class Spinner : AdapterView
    {
        private int selected = -1;

        public Spinner(Context context) : base(context)
        {
        }

        public ISpinnerAdapter Adapter
        {
            get => (ISpinnerAdapter)RawAdapter;
            set
            {
                RawAdapter = value;
                selected = value != null && value.Count > 0 ? 0 : -1;
            }
        }

        public int SelectedItemPosition => selected;

        public void SetSelection(int position)
        {
            selected = position;
        }

        public override string Describe()
        {
            return selected >= 0 ? "selected=" + selected + " \"" + GetItemAtPosition(selected) + "\"" : "(empty)";
        }
    }
}
