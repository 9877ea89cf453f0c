/*
 * Restarts RegistrationIntentService when Google Play services reports a token refresh, so a new
 * token is fetched, passed to md_carrito.insertarToken and subscribed to the global topic.
 */
using Android.App;
using Android.Gms.Gcm.Iid;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    [Service(Exported = false), IntentFilter(new[] { "com.google.android.gms.iid.InstanceID" })]
	class MyInstanceIDListenerService : InstanceIDListenerService
	{
        

        public override void OnTokenRefresh ()
		{
            
            var intent = new Intent(this, typeof(RegistrationIntentService));
            StartService(intent);

		}
           
        

	}
}
