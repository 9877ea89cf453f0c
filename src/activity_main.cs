/*
 * Main screen: a tabbed pager of category pages with a left navigation drawer. OnCreate relies on
 * BaseActivity having already inflated the layout and set up the toolbar. It then binds the pager
 * adapter to the tab strip, opens the tab given by the intent extra tipo, replaces the title with
 * a custom view and attaches a drawer toggle to the home button. The drawer's three entries and
 * the toolbar's home and search items open other activities or the drawer. MyPagerAdapter supplies
 * one fragment for each title, built from its position.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Widget;
using System;
using System.Collections.Generic;
using com.refractored;
using Android.Support.V4.App;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace solnoTra
{
    [Activity(Label = "activity_main", ScreenOrientation = ScreenOrientation.Portrait)]
    public class activity_main : BaseActivity, IOnTabReselectedListener, ViewPager.IOnPageChangeListener
    {
        private MyPagerAdapter adapter;
        private ViewPager pager;
        private PagerSlidingTabStrip tabs;

        private Android.Support.V7.Widget.Toolbar mToolbar;
        private MyActionBarDrawerToggle mDrawerToggle;
        private DrawerLayout mDrawerLayout;
        private ListView mLeftDrawer;
        private ArrayAdapter mLeftAdapter;
        private List<string> mLeftDataSet;

        private Android.Widget.ShareActionProvider actionProvider;

        protected override int LayoutResource => Resource.Layout.activity_main;
        public void OnPageScrollStateChanged(int state) { }
        public void OnPageScrolled(int position, float positionOffset, int positionOffsetPixels) { }

        public void OnPageSelected(int position)
        {
            // Only logs the selected index; a page change has no other effect here.
            System.Console.WriteLine("Page selected: " + position);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            // Takes the support fragment manager so the pager can host support-library fragments.
            adapter = new MyPagerAdapter(SupportFragmentManager);

            pager = FindViewById<ViewPager>(Resource.Id.pager);
            tabs = FindViewById<PagerSlidingTabStrip>(Resource.Id.tabs);
            pager.Adapter = adapter;

            // Must come after pager.Adapter is set, because the strip builds its tabs from the
            // pager's adapter.
            tabs.SetViewPager(pager);

            tabs.SetBackgroundColor(Resources.GetColor(Resource.Color.primary));
            // Converts 4 dp to pixels for the screen's density; at density 2.0 this gives 8 pixels
            // between pages.
            var pageMargin = (int)TypedValue.ApplyDimension(ComplexUnitType.Dip, 4, Resources.DisplayMetrics);
            pager.PageMargin = pageMargin;

            // Picks the starting tab. Without the extra it is 0, the first title "Mapa"; values 0
            // to 6 match the seven titles.
            int eti = Intent.GetIntExtra("tipo", 0);
            pager.CurrentItem = eti;


            // This activity receives both the reselect and the page-change callbacks.
            tabs.OnTabReselectedListener = this;
            tabs.OnPageChangeListener = this;

            SupportActionBar.SetDisplayHomeAsUpEnabled(false);
            SupportActionBar.SetHomeButtonEnabled(false);


            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);

            SetSupportActionBar(toolbar);

            mDrawerLayout = FindViewById<DrawerLayout>(Resource.Id.DrawerLayout);
            mLeftDrawer = FindViewById<ListView>(Resource.Id.LeftDrawer);
            // The order matters: positions 0, 1 and 2 are the cases that ListItemClicked handles.
            mLeftDataSet = new List<string>();
            mLeftDataSet.Add("Inicio");
            mLeftDataSet.Add("Mi Pedido");
            mLeftDataSet.Add("Registrate");

            mLeftAdapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, mLeftDataSet);
            mLeftDrawer.Adapter = mLeftAdapter;
            mLeftDrawer.ItemClick += (sender, args) => ListItemClicked(args.Position);


            // Inflated without a parent, so its layout params are passed when it is set as the
            // custom view.
            var inflator = LayoutInflater.Inflate(Resource.Layout.TitlebarWithLayout, null);
            SupportActionBar.SetCustomView(inflator, new Android.Support.V7.App.ActionBar.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent));
            SupportActionBar.SetDisplayShowTitleEnabled(false);
            SupportActionBar.SetDisplayShowCustomEnabled(true);
            SupportActionBar.SetDisplayUseLogoEnabled(false);
            SupportActionBar.SetDisplayShowHomeEnabled(false);

            // The toggle follows the drawer opening and closing to update the home icon; SyncState
            // below matches the icon to the drawer's current state.
            mDrawerToggle = new MyActionBarDrawerToggle(this, mDrawerLayout, Resource.String.openDrawer, Resource.String.closeDrawer);
            mDrawerLayout.SetDrawerListener(mDrawerToggle);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            mDrawerToggle.SyncState();




        }

        private void ListItemClicked(int position)
        {
            switch (position)
            {
                case 0:
                    var i = new Intent(this, typeof(categoriaPrincipalNegocios));
                    // ClearTop with SingleTop brings an existing categoriaPrincipalNegocios to the
                    // front and drops the activities above it, and Finish closes this screen as
                    // well.
                    i.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                    StartActivity(i);
                    Finish();
                    break;
                case 1:
                    var i2 = new Intent(this, typeof(pedidosGuardados));
                    StartActivity(i2);
                    break;
                case 2:
                    var registro = new Intent(this, typeof(resgistroUsuario));
                    StartActivity(registro);
                    break;
            }
            // Runs after every choice so the drawer is closed when the user comes back; for
            // position 0 this activity is already finishing.
            if (mDrawerLayout.IsDrawerOpen(mLeftDrawer))
            {
                mDrawerLayout.CloseDrawer(mLeftDrawer);
            }

        }

        //for the overflow menu
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.SharedMenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // The home button toggles the drawer instead of navigating up.
                    if (mDrawerLayout.IsDrawerOpen(mLeftDrawer))
                    {
                        mDrawerLayout.CloseDrawer(mLeftDrawer);
                    }
                    else
                    {
                        mDrawerLayout.OpenDrawer(mLeftDrawer);
                    }
                    return true;

                case Resource.Id.buscarProveedor:
                    Intent i = new Intent(this, typeof(ListaProveedores));
                    StartActivity(i);
                    return true;

                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        public void OnTabReselected(int position)
        {

        }
    }


    public class MyPagerAdapter : FragmentPagerAdapter
    {
        /// <summary>
        /// The order of these titles fixes the tab order and the position passed to each fragment,
        /// and Count follows their number.
        /// </summary>
        private readonly string[] Titles = { "Mapa", "Tiendas", "Restaurantes", "Ferreterias", "Droguerias", "Miscelánea", "Licorerias" };

        public MyPagerAdapter(Android.Support.V4.App.FragmentManager fm) : base(fm)
        {
        }

        public override Java.Lang.ICharSequence GetPageTitleFormatted(int position)
        {
            // Wraps the title in a Java string because the pager expects a char sequence; a
            // position outside 0 to 6 throws.
            return new Java.Lang.String(Titles[position]);
        }

        public override int Count => Titles.Length;

        public override Android.Support.V4.App.Fragment GetItem(int position)
        {
            // Each page is a new fragment told only its position; the fragment manager keeps the
            // fragments it has already created.
            return SuperAwesomeCardFragment.NewInstance(position);
        }
    }
}
