/*
 * Shows the saved orders and their total value. OnCreate sets up the toolbar and finds the total
 * view. All data work happens in OnResume, which asks a new md_carrito for the total and the saved
 * orders, copies each order into a cls_productos and binds those copies to the list through
 * item_detalles_carrito_Adapter. The up arrow finishes the activity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    [Activity(Label = "pedidosGuardados", ScreenOrientation = ScreenOrientation.Portrait)]
    public class pedidosGuardados : Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// Colombian Spanish number format. The total is printed with it using "C", so it shows
        /// that culture's currency symbol and separators.
        /// </summary>
        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;
        private ListView lvDetallesCarrito;
        private TextView txtValorTotal;

        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.pedidosGuardados);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.subtitleApp);
            SupportActionBar.Subtitle = GetString(Resource.String.txtPS);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
        }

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

        /// <summary>
        /// The list and total are rebuilt on every resume so they reflect saved orders changed
        /// elsewhere; the adapter also receives txtValorTotal.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            md_carrito carrito = new md_carrito();
            // The total is read separately from the list, as an int summed by md_carrito, rather
            // than added up here from the orders.
            int valor = carrito.getValorCompraPedidosGuardados();

            txtValorTotal.Text = valor.ToString("C", nfi);

            List<cls_pedido_guardado> listadoPedidosGuardados = carrito.getPedidosGuardados();

            List<cls_productos> lstProductos = new List<cls_productos>();
            // The adapter takes cls_productos, so each saved order is copied field by field. A
            // field added to either class reaches the list only if it is copied here. An empty
            // list of orders leaves the ListView empty.
            foreach (var i in listadoPedidosGuardados)
            {



                cls_productos w_productos = new cls_productos();

                w_productos.idProducto = i.idProducto;
                w_productos.nombre = i.nombre;
                w_productos.marca = i.marca;
                w_productos.nombreCategoria = i.nombreCategoria;
                w_productos.nombreUnidad = i.nombreUnidad;
                w_productos.cantidad = i.cantidad;
                w_productos.idCategoria = i.idCategoria;
                w_productos.valor = i.valor;
                w_productos.descripcion = i.descripcion;
                w_productos.carrito = i.carrito;

                lstProductos.Add(w_productos);
            }

            // A new adapter replaces the previous one on every resume, so the list shows current
            // data without an explicit refresh.
            lvDetallesCarrito = FindViewById<ListView>(Resource.Id.lvDetallesCarrito);
            lvDetallesCarrito.Adapter = new item_detalles_carrito_Adapter(this, lstProductos, txtValorTotal);
        }
    }

}
