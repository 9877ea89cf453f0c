/*
 * Turns a list of cart products into rows that show the name, unit size, cart quantity, line total
 * and unit price, each with a remove button. Removing a row takes the product out of the adapter's
 * list, sets its stored cart quantity to 0, writes the new stored total into the screen's total
 * view and refreshes the list.
 */
using System;
using System.Collections.Generic;
using Android.Widget;
using Android.App;
using Android.Views;
using System.Globalization;
using Android.Content;
using Android.Graphics;

namespace solnoTra
{
    public class item_detalles_carrito_proveedor_Adapter : BaseAdapter<cls_productos_proveedor>
    {
        private List<cls_productos_proveedor> items;
        private Android.App.Activity context;
        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        private ImageButton btnEliminar;
        /// <summary>
        /// Belongs to the hosting screen; the adapter overwrites its text after each removal.
        /// </summary>
        private TextView txtValortotal;

        public item_detalles_carrito_proveedor_Adapter(Activity context, List<cls_productos_proveedor> items, TextView txtValortotal)
        {
            this.items = items;
            this.context = context;
            this.txtValortotal = txtValortotal;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override int Count
        {
            get { return items.Count; }
        }

        public override cls_productos_proveedor this[int position]
        {
            get { return items[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View row = convertView;
            cls_productos_proveedor item = items[position];
            md_carrito carrito = new md_carrito();
            // convertView is not reused: every call inflates a new row, so each delete handler
            // sits on its own button.
            row = LayoutInflater.From(context).Inflate(Resource.Layout.itemDetallesCarritoProveedor, null, false);
            row.FindViewById<TextView>(Resource.Id.p_l_nombre).Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase((item.nombre + " " + item.marca));
            row.FindViewById<TextView>(Resource.Id.p_l_cantidad).Text = item.cantidad + " " + item.nombreunidad + ", Cantidad: " + item.carrito;
            // The line total is the unit price times the cart quantity, for example 2500 × 3 =
            // 7500, shown as 7.500,00 in es-CO.
            row.FindViewById<TextView>(Resource.Id.p_l_valor).Text = ((item.valor * item.carrito).ToString("N", nfi));
            row.FindViewById<TextView>(Resource.Id.u_valorunidad).Text = "Valor Uni: " + item.valor.ToString("N", nfi);

            //Boton para eliminar el producto
            btnEliminar = row.FindViewById<ImageButton>(Resource.Id.btnEliminarProducto);

            btnEliminar.Click += (sender, e) =>
            {
                // Removes the product from the same list the screen passed in, so Count drops
                // before the refresh.
                items.Remove(item);
                carrito.updateCantidadCarritoP(item.idproducto, 0);
               
                txtValortotal.Text = carrito.getValorCompraP().ToString("C", nfi);

                NotifyDataSetChanged();
            };
            return row;
        }
    }
}
