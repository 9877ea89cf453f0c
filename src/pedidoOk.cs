/*
 * Confirmation screen shown after an order. It displays an optional "mensaje" extra and returns to
 * categoriaPrincipalNegocios on a released touch on the layout, a tap on the back-to-stores image,
 * or the Back key. Each exit uses ClearTop with NewTask and then finishes. NoHistory keeps this
 * screen off the back stack.
 */
using SQLite;
using Java.Lang;
using RestSharp;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Net;

namespace solnoTra
{
    [Activity(Label = "pedidoOk", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class pedidoOk : Activity
    {

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);
            SetContentView(Resource.Layout.pedido_realizado);

            TextView txtMensaje = FindViewById<TextView>(Resource.Id.txtMensaje);
            string mensaje = Intent.GetStringExtra("mensaje");

            // Without the extra, the text defined in the layout stays.
            if (mensaje != null)
            {
                txtMensaje.Text = mensaje;
            }

            FindViewById<LinearLayout>(Resource.Id.layoutPedidoOK).Touch += (b, e) =>
            {
                // A touch raises a press, moves and a release; only the release leaves.
                if (e.Event.Action != MotionEventActions.Up)
                    return;
                Intent i = new Intent(ApplicationContext, typeof(categoriaPrincipalNegocios));
                // ClearTop removes the activities above an existing home instance in the task, so
                // the home screen comes to the top instead of being stacked again.
                i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(i);
                Finish();
            };
            FindViewById<ImageView>(Resource.Id.btnVolverTiendas).Click += (b, e) =>
            {
                Intent i = new Intent(ApplicationContext, typeof(categoriaPrincipalNegocios));
                i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                StartActivity(i);
                Finish();
            };
        }
        /// <summary>
        /// Back is overridden so it goes home the same way as the buttons, not to the previous
        /// screen.
        /// </summary>
        public override void OnBackPressed()
        {
            Intent i = new Intent(ApplicationContext, typeof(categoriaPrincipalNegocios));
            i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
            StartActivity(i);
            Finish();
        }
    }

}
