/*
 * Connects a DrawerLayout to the AppCompat action bar's home button through ActionBarDrawerToggle.
 * The two resource ids go to the base constructor as the open and closed content descriptions, and
 * copies of them and of the host activity are kept in fields. The three drawer callbacks hand
 * everything to the base class.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.App;
using Android.Support.V4.Widget;

namespace solnoTra
{
    public class MyActionBarDrawerToggle : Android.Support.V7.App.ActionBarDrawerToggle
    {
        Android.Support.V7.App.AppCompatActivity mHostActivity;
        int mOpenedResource;
        int mClosedResource;

        public MyActionBarDrawerToggle(         
            Android.Support.V7.App.AppCompatActivity host,
            Android.Support.V4.Widget.DrawerLayout drawerLayout, int openedReasource, int closedResource)
            : base(host, drawerLayout, openedReasource, closedResource)
        {
            mHostActivity = host;
            mOpenedResource = openedReasource;
            mClosedResource = closedResource;
        }

        /// <summary>
        /// Each override calls only its base method, which keeps the toggle icon and open state in
        /// step with the drawer. Without that call the icon would stop following the drawer.
        /// </summary>
        public override void OnDrawerOpened(View drawerView)
        {
            base.OnDrawerOpened(drawerView);
        }

        public override void OnDrawerClosed(View drawerView)
        {
            base.OnDrawerClosed(drawerView);
        }

        public override void OnDrawerSlide(View drawerView, float slideOffset)
        {
            base.OnDrawerSlide(drawerView, slideOffset);
        }



    }
}
