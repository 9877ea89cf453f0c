/*
 * Confirmation screen after an order that shows the day's sale count and total passed in the
 * intent. The continue button and the back key both return to ListaCategoriasProveedor, clear the
 * activities above it and close this screen. NoHistory also keeps this screen out of the back
 * stack.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.Globalization;
using System.Threading;

namespace solnoTra
{
    [Activity(Label = "pedidoOkProveedor", ScreenOrientation = ScreenOrientation.Portrait, NoHistory = true)]
    public class pedidoOkProveedor : Activity
    {
        md_carrito carrito = new md_carrito();
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.pedidoOk);
            LinearLayout btnContinuar = FindViewById<LinearLayout>(Resource.Id.btnContinuar2);
            int contador = Intent.GetIntExtra("contador", 0);
            // The total extra must be a number string that double.Parse accepts in the current
            // culture; if the extra is missing, Parse throws.
            double vender = double.Parse(Intent.GetStringExtra("total"));
            NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;


            TextView txt = FindViewById<TextView>(Resource.Id.newtext);
            TextView txt2 = FindViewById<TextView>(Resource.Id.newtext2);

            txt.Text = "NUM. VENTAS HOY: " + contador.ToString();
            // Formatted with es-CO grouping, so 150000 shows as 150.000,00.
            txt2.Text = "TOTAL VENDIDO:  $ " + vender.ToString("N", nfi);


            btnContinuar.Click += (b, e) =>
            {
                Intent i = new Intent(this.ApplicationContext, typeof(ListaCategoriasProveedor));
                i.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
                StartActivity(i);
                Finish();
            };
        }

        public void cargaProductos(string db)
        {
            // Loads the products for db on a separate thread, so the UI thread is not blocked
            // while they load.
            Thread thread = new Thread(delegate ()
            {
                carrito.getAllProductos(db);
                RunOnUiThread(() =>
                {

                });
            });
            thread.Start();
        }

        public override void OnBackPressed()
        {
            Intent i = new Intent(this.ApplicationContext, typeof(ListaCategoriasProveedor));
            // Same navigation as the continue button, so back never returns to the order screens
            // behind this one.
            i.SetFlags(ActivityFlags.SingleTop | ActivityFlags.ClearTop);
            StartActivity(i);
            Finish();
        }
    }
}
