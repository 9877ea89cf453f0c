/*
 * Shows the resgistroUsuario layout under a support toolbar titled with the app subtitle and the
 * txtRegistroUsuario string. The up arrow is enabled, and OnOptionsItemSelected finishes the
 * activity when it is tapped, which returns to whatever screen started this one.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Support.V7.App;

namespace solnoTra
{
    [Activity(Label = "resgistroUsuario", ScreenOrientation = ScreenOrientation.Portrait)]
    public class resgistroUsuario : Android.Support.V7.App.AppCompatActivity
    {
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.resgistroUsuario);


            // SetSupportActionBar must run before the SupportActionBar calls, because they
            // configure this toolbar.
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.subtitleApp);
            SupportActionBar.Subtitle = GetString(Resource.String.txtRegistroUsuario);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

        }

        /// <summary>
        /// Only the up arrow is handled here; it returns true so the system does nothing further.
        /// Any other item goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;

            if (id == Android.Resource.Id.Home)
            {

                this.Finish();

                return true;
            }



            return base.OnOptionsItemSelected(item);
        }
    }                
}
