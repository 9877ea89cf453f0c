/*
 * Activity that only shows the recargaOk layout; it reads no extras and sets no handlers.
 */
using Android.App;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    [Activity(Label = "recargarOk")]
    public class recargarOk : Activity
    {
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.recargaOk);
        }
    }
}
