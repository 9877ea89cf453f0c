/*
 * Shows the products in the provider cart with the total, and lets the user remove products or go
 * on to choose a client. OnCreate reads the total and the list from the cart store and gives the
 * total view to the row adapter, so removals update it. The buy button opens ListaClientes with
 * the displayed total text, and only when the stored total is not zero.
 */
using System;
using System.Globalization;
using Android.App;
using Android.OS;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    [Activity(Label = "detalles_carrito_proveedor", ScreenOrientation = ScreenOrientation.Portrait)]
    public class detalles_carrito_proveedor : AppCompatActivity
    {
        private ListView lvDetallesCarrito;
        private TextView txtValorTotal;
        private Button btnComprar;
        private md_carrito carrito;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.detallesCarrito);

           

            NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

            btnComprar = FindViewById<Button>(Resource.Id.btnComprar);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.carrito);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetIcon(Resource.Drawable.less);
            carrito = new md_carrito();
            Decimal valorCompra = carrito.getValorCompraP();
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
            // Formats with "N" and a literal "$ " prefix; the adapter writes this view again with
            // the "C" format after a removal.
            txtValorTotal.Text = ("$ " + valorCompra.ToString("N", nfi));
            lvDetallesCarrito = FindViewById<ListView>(Resource.Id.lvDetallesCarrito);
            lvDetallesCarrito.Adapter = new item_detalles_carrito_proveedor_Adapter(this, carrito.getListaCarritoP(), txtValorTotal);

            btnComprar.Click += (b, e) =>
            {
                // Checks the store again instead of the list, so removals made on this screen
                // count.
                if (carrito.getValorCompraP() != 0)
                {
                    Intent intent = new Intent(this, typeof(ListaClientes));
                    // Passes the on-screen text, not the numeric total.
                    intent.PutExtra("valorTotal", txtValorTotal.Text);
                    this.StartActivity(intent);
                }
                else
                {
                    Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
                    Android.App.AlertDialog alert = dialog.Create();
                    alert.SetMessage("No hay productos en el Carrito");
                    alert.SetButton("OK", delegate
                    {
                    });
                    alert.Show();
                    return;


                }
            };
        }

        public bool compruebaRed()
        {
            // True only when there is an active network and it reports being connected; with no
            // active network it is false.
            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo netInfo = connectivityManager.ActiveNetworkInfo;
            if (netInfo != null && netInfo.IsConnected)
            {
                return true;
            }

            return false;
        }
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // Up closes this screen and returns to the previous activity.
                    this.Finish();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }
    }
}
