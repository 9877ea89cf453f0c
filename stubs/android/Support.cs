// Stand-in for the Android support libraries (v4 fragments, ViewPager, DrawerLayout, MenuItemCompat;
// v7 AppCompatActivity, ActionBar, Toolbar, SearchView, ActionBarDrawerToggle) and for the
// PagerSlidingTabStrip component (namespace com.refractored).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using AndroidHost;

namespace Android.Support.V4.App
{
    public class Fragment : Java.Lang.Object
    {
        public Bundle Arguments { get; set; }

        public FragmentActivity Activity { get; internal set; }

        public virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        public virtual Android.Views.View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            return null;
        }

        public string GetString(int resId) => Device.GetString(resId);

        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
    }

    public class FragmentManager : Java.Lang.Object
    {
    }

    public class FragmentActivity : Android.App.Activity
    {
        public FragmentManager SupportFragmentManager { get; } = new FragmentManager();
    }

    public abstract class FragmentPagerAdapter : Android.Support.V4.View.PagerAdapter
    {
        protected FragmentPagerAdapter(FragmentManager fm)
        {
        }

        public abstract Fragment GetItem(int position);

        /// <summary>Makes the page: the fragment with its activity, created, with its view.</summary>
        internal override Android.Views.View MakePage(Android.Support.V4.View.ViewPager pager, int position)
        {
            var fragment = GetItem(position);
            fragment.Activity = (FragmentActivity)pager.Context;
            fragment.OnCreate(null);
            return fragment.OnCreateView(LayoutInflater.From(pager.Context), pager, null);
        }
    }
}

namespace Android.Support.V4.View
{
    public abstract class PagerAdapter : Java.Lang.Object
    {
        public abstract int Count { get; }

        public virtual Java.Lang.ICharSequence GetPageTitleFormatted(int position) => null;

        internal abstract Android.Views.View MakePage(ViewPager pager, int position);
    }

    public static class ViewCompat
    {
        /// <summary>
        /// Does nothing; on Android this sets the view's elevation.
        /// </summary>
        public static void SetElevation(Android.Views.View view, float elevation)
        {
        }
    }

    public static class MenuItemCompat
    {
        public interface IOnActionExpandListener
        {
            bool OnMenuItemActionCollapse(IMenuItem item);

            bool OnMenuItemActionExpand(IMenuItem item);
        }

        public static Android.Views.View GetActionView(IMenuItem item) => item.ActionView;

        public static IMenuItem SetOnActionExpandListener(IMenuItem item, IOnActionExpandListener listener)
        {
            ((Android.Views.MenuItem)item).ExpandListener = listener;
            return item;
        }
    }

    public class ViewPager : ViewGroup
    {
        private readonly Dictionary<int, Android.Views.View> pages = new Dictionary<int, Android.Views.View>();
        private readonly List<IOnPageChangeListener> listeners = new List<IOnPageChangeListener>();
        private PagerAdapter adapter;
        private int current;

        public ViewPager(Context context) : base(context)
        {
        }

        public interface IOnPageChangeListener
        {
            void OnPageScrollStateChanged(int state);

            void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels);

            void OnPageSelected(int position);
        }

        public PagerAdapter Adapter
        {
            get => adapter;
            set
            {
                adapter = value;
                pages.Clear();
                Device.Post(Populate);
            }
        }

        public int OffscreenPageLimit { get; set; } = 1;

        public int PageMargin { get; set; }

        public int CurrentItem
        {
            get => current;
            set
            {
                // Unlike Android's ViewPager, the value is not clamped to the adapter's range, and
                // only OnPageSelected is sent, with no scroll or scroll-state callbacks.
                var changed = value != current;
                current = value;
                Device.Post(Populate);
                if (changed)
                    foreach (var l in listeners.ToList())
                        l.OnPageSelected(value);
            }
        }

        public void AddOnPageChangeListener(IOnPageChangeListener listener) => listeners.Add(listener);

        /// <summary>Makes the current page and those within the offscreen limit, as a layout pass does.</summary>
        private void Populate()
        {
            if (adapter == null)
                return;
            for (var i = Math.Max(0, current - OffscreenPageLimit); i <= Math.Min(adapter.Count - 1, current + OffscreenPageLimit); i++)
            {
                if (pages.ContainsKey(i))
                    continue;
                var page = adapter.MakePage(this, i);
                pages[i] = page;
                if (page != null)
                    page.ParentGroup = this;
            }
        }

        public Android.Views.View CurrentPage => pages.TryGetValue(current, out var v) ? v : null;

        public override void RemoveView(Android.Views.View view)
        {
            foreach (var p in pages.Where(p => p.Value == view).ToList())
                pages.Remove(p.Key);
            view.ParentGroup = null;
        }

        public override IEnumerable<Android.Views.View> Children => CurrentPage == null ? Enumerable.Empty<Android.Views.View>() : new[] { CurrentPage };

        internal override Android.Views.View Find(int id)
        {
            return Id == id ? this : pages.Values.Where(p => p != null).Select(p => p.FindViewById(id)).FirstOrDefault(v => v != null);
        }
    }
}

namespace Android.Support.V4.Widget
{
    public class DrawerLayout : ViewGroup
    {
        private IDrawerListener listener;

        public DrawerLayout(Context context) : base(context)
        {
        }

        public interface IDrawerListener
        {
            void OnDrawerClosed(Android.Views.View drawerView);

            void OnDrawerOpened(Android.Views.View drawerView);

            void OnDrawerSlide(Android.Views.View drawerView, float slideOffset);

            void OnDrawerStateChanged(int newState);
        }

        public bool Open { get; private set; }

        /// <summary>
        /// The drawer argument is ignored; one flag stands for every drawer in the layout.
        /// </summary>
        public bool IsDrawerOpen(Android.Views.View drawer) => Open;

        /// <summary>
        /// The listener is told at once, with no animation, slide or state-change callbacks, and is
        /// told again even if the drawer was already open.
        /// </summary>
        public void OpenDrawer(Android.Views.View drawer)
        {
            Open = true;
            listener?.OnDrawerOpened(drawer);
        }

        public void CloseDrawer(Android.Views.View drawer)
        {
            Open = false;
            listener?.OnDrawerClosed(drawer);
        }

        public void SetDrawerListener(IDrawerListener drawerListener) => listener = drawerListener;

        public override string Describe() => Open ? "drawer open" : "drawer closed";
    }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context)
        {
        }

        public string Title { get; set; }

        public string Subtitle { get; set; }

        public void SetNavigationIcon(int resId)
        {
        }
    }

    public class SearchView : ViewGroup
    {
        public SearchView(Context context) : base(context)
        {
        }

        public string Query { get; private set; } = "";

        public event EventHandler<QueryTextChangeEventArgs> QueryTextChange;

        public event EventHandler<QueryTextSubmitEventArgs> QueryTextSubmit;

        public void SetQuery(string query, bool submit)
        {
            Query = query ?? "";
            QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(true, Query));
            if (submit)
                QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(true, Query));
        }

        public class QueryTextChangeEventArgs : EventArgs
        {
            public QueryTextChangeEventArgs(bool handled, string newText)
            {
                Handled = handled;
                NewText = newText;
            }

            public bool Handled { get; set; }

            public string NewText { get; }
        }

        public class QueryTextSubmitEventArgs : EventArgs
        {
            public QueryTextSubmitEventArgs(bool handled, string query)
            {
                Handled = handled;
                Query = query;
            }

            public bool Handled { get; set; }

            public string Query { get; }
        }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBar : Java.Lang.Object
    {
        public string Title { get; set; }

        public string Subtitle { get; set; }

        public Android.Views.View CustomView { get; private set; }

        public void SetIcon(int resId)
        {
        }

        public void SetHomeButtonEnabled(bool enabled)
        {
        }

        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
        {
        }

        public void SetDisplayShowTitleEnabled(bool showTitle)
        {
        }

        public void SetDisplayShowCustomEnabled(bool showCustom)
        {
        }

        public void SetDisplayUseLogoEnabled(bool useLogo)
        {
        }

        public void SetDisplayShowHomeEnabled(bool showHome)
        {
        }

        /// <summary>
        /// The layout params and the display flags set above are ignored, so a view set here always
        /// counts as the custom view, where Android shows it only when the show-custom option is
        /// on.
        /// </summary>
        public void SetCustomView(Android.Views.View view, LayoutParams layoutParams)
        {
            CustomView = view;
        }

        public class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height)
            {
            }
        }
    }

    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        private ActionBar actionBar;

        public ActionBar SupportActionBar => actionBar ??= new ActionBar { Title = Title };

        public void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar)
        {
            // The toolbar is ignored: a new action bar replaces the old one, keeping only its
            // title, rather than the toolbar serving as the action bar as on Android.
            actionBar = new ActionBar { Title = SupportActionBar.Title };
        }
    }

    public class ActionBarDrawerToggle : Java.Lang.Object, Android.Support.V4.Widget.DrawerLayout.IDrawerListener
    {
        /// <summary>
        /// The toggle does nothing: it changes no icon and the drawer callbacks and SyncState are
        /// empty.
        /// </summary>
        public ActionBarDrawerToggle(Android.App.Activity activity, Android.Support.V4.Widget.DrawerLayout drawerLayout, int openDrawerContentDescRes, int closeDrawerContentDescRes)
        {
        }

        public virtual void OnDrawerClosed(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerOpened(Android.Views.View drawerView)
        {
        }

        public virtual void OnDrawerSlide(Android.Views.View drawerView, float slideOffset)
        {
        }

        public virtual void OnDrawerStateChanged(int newState)
        {
        }

        public void SyncState()
        {
        }
    }
}

namespace com.refractored
{
    public interface IOnTabReselectedListener
    {
        void OnTabReselected(int position);
    }

    public class PagerSlidingTabStrip : ViewGroup, Android.Support.V4.View.ViewPager.IOnPageChangeListener
    {
        public PagerSlidingTabStrip(Context context) : base(context)
        {
        }

        public Android.Support.V4.View.ViewPager Pager { get; private set; }

        public IOnTabReselectedListener OnTabReselectedListener { get; set; }

        public Android.Support.V4.View.ViewPager.IOnPageChangeListener OnPageChangeListener { get; set; }

        public void SetViewPager(Android.Support.V4.View.ViewPager pager)
        {
            Pager = pager;
            pager.AddOnPageChangeListener(this);
        }

        /// <summary>A tap on tab N: selects that page, or reports a reselection.</summary>
        public void SelectTab(int position)
        {
            if (Pager.CurrentItem == position)
                OnTabReselectedListener?.OnTabReselected(position);
            else
                Pager.CurrentItem = position;
        }

        public void OnPageScrollStateChanged(int state) => OnPageChangeListener?.OnPageScrollStateChanged(state);

        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) => OnPageChangeListener?.OnPageScrolled(position, positionOffset, positionOffsetPixels);

        public void OnPageSelected(int position) => OnPageChangeListener?.OnPageSelected(position);

        public override string Describe()
        {
            var a = Pager?.Adapter;
            if (a == null)
                return null;
            return string.Join(" | ", Enumerable.Range(0, a.Count).Select(i => (i == Pager.CurrentItem ? "*" : "") + a.GetPageTitleFormatted(i)));
        }
    }
}
