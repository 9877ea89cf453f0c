/*
 * Shows the mapa layout and a short toast on creation. The GoogleMap passed to OnMapReady is
 * stored in mMap for later use.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;


using Android.Graphics.Drawables;
using Android.Views;

using Android.Support.V4.App;

using Android.Gms.Maps;
using Android.Widget;
using Android.Support.V7.App;

namespace solnoTra
{
    [Activity(Label = "mapa")]
    public class mapa : AppCompatActivity, IOnMapReadyCallback
    {
        private GoogleMap mMap;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.mapa);

            Toast.MakeText(this, "Esta baina no corre", ToastLength.Short).Show();
        }

        #region IOnMapReadyCallback implementation

        public void OnMapReady(GoogleMap googleMap)
        {
            // The map is kept exactly as passed; no markers or camera moves are set here.
            mMap = googleMap;
        }

        #endregion
    }
}
