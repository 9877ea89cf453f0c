/*
 * Gives derived activities a shared setup: OnCreate inflates the layout the subclass names through
 * LayoutResource, then looks for a view with id toolbar and, when it finds one, installs it as the
 * support action bar with the up button shown.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using System;

namespace solnoTra
{
    public abstract class BaseActivity : AppCompatActivity
    {
        protected abstract int LayoutResource { get; }
        public Android.Support.V7.Widget.Toolbar Toolbar { get; set; }
        

        // For the ability to set the Action Bar icon
        protected int ActionBarIcon
        {
            // Needs OnCreate to have found a toolbar first; set before that, or on a layout
            // without one, Toolbar is null.
            set => Toolbar.SetNavigationIcon(value);
        }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(LayoutResource);


            Toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            if (Toolbar != null)
            {
                SetSupportActionBar(Toolbar);
                SupportActionBar.SetDisplayHomeAsUpEnabled(true);
                SupportActionBar.SetHomeButtonEnabled(true);
            }
        }
    }
}
