using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using System;
using Android.Views;
using Android.Content;
using System.Collections.Generic;
using System.Globalization;
using Android.Content.PM;

namespace solnoTra
{
    /// <summary>
    /// Cart summary screen. From here the user can clear the cart or go on to place the order.
    /// </summary>
    [Activity(Label = "detalles_carrito", ScreenOrientation = ScreenOrientation.Portrait)]
    public class detalles_carrito : Activity
    {
        ListView lvProductosCarrito;
        TextView txtValorTotal;
        Button btnLimpiarCarrito;
        Button btnRealizarPedido;
        List<cls_productos> carrito;
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.detalles_carrito);

            lvProductosCarrito = FindViewById<ListView>(Resource.Id.lvProductos);
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
            btnRealizarPedido = FindViewById<Button>(Resource.Id.btnRealizarPedido);
            btnLimpiarCarrito = FindViewById<Button>(Resource.Id.btnLimpiarCarrito);
            var toolbar = FindViewById<Android.Widget.Toolbar>(Resource.Id.toolbar);
            SetActionBar(toolbar);

            ActionBar.Title = "Pedidos";
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            btnLimpiarCarrito.Click += (sender, e) =>
            {
                Android.Support.V7.App.AlertDialog.Builder alert = new Android.Support.V7.App.AlertDialog.Builder(this);

                alert.SetCancelable(false);
                alert.SetTitle("Alerta");
                alert.SetMessage("¿Está seguro que desea eliminar todos los productos del carrito?");

                EventHandler<DialogClickEventArgs> eventSi = (senderAlert, args) =>
                {
                    md_carrito carrito = new md_carrito();
                    // The stored cart and Porder's products are both cleared so that neither copy
                    // keeps old lines.
                    carrito.clearAllCarrito();
                    Porder.clearProduct();

                    StartActivity(typeof(categoriaPrincipalNegocios));
                };

                EventHandler<DialogClickEventArgs> eventNo = (senderAlert, args) =>
                {
                   
                };

                alert.SetPositiveButton("Ok", eventSi);
                alert.SetNegativeButton("No", eventNo);
                alert.Show();
            };

            btnRealizarPedido.Click += (sender, e) =>
            {
                StartActivity(typeof(realizarPedido));
            };
        }

        /// <summary>
        /// Reloading on resume means the list reflects the cart again after returning from placing
        /// an order.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            md_carrito carritoCompra = new md_carrito();

            carrito = carritoCompra.getCarrito();
            lvProductosCarrito.Adapter = new item_detalles_carrito_Adapter(this, carrito, txtValorTotal);

            txtValorTotal.Text = carritoCompra.getValorCompra().ToString("C", nfi);

        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_detalles_carrito, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.menu_home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
