/*
 * Binds supplier records to rows of the item_tiendas layout. Company, phone, address and city go
 * into the row's text views, and the supplier logo is loaded from the server. Recycled rows are
 * reused when ListView offers one, and the position serves as the row id.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Java.Lang;

namespace solnoTra
{
    public class item_proveedores_Adapter : BaseAdapter<cls_proveedores>
    {
        List<cls_proveedores> items;
        Activity context;
        md_carrito carrito = new md_carrito();

        public item_proveedores_Adapter(Activity context, List<cls_proveedores> items) : base()
        {
            this.items = items;
            this.context = context;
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

        public override cls_proveedores this[int position]
        {
            get { return items[position]; }
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {

            // obtiene el objeto view, puede venir de los recycled views

            View view = convertView; // re-usa una vista
            var item = items[position];

            if (view == null)
            {
                view = LayoutInflater.From(context).Inflate(Resource.Layout.item_tiendas, null, false);
            }


            // The store layout's fields are reused for supplier data: the phone goes into
            // txtServicios, the address into txtDetalle and the city into txtDireccion.
            view.FindViewById<TextView>(Resource.Id.txtNombreItem).Text = item.empresa;
            view.FindViewById<TextView>(Resource.Id.txtServicios).Text = item.telefono;
            view.FindViewById<TextView>(Resource.Id.txtDetalle).Text = item.direccion;
            view.FindViewById<TextView>(Resource.Id.txtDireccion).Text = item.ciudad;

            var img = view.FindViewById<ImageView>(Resource.Id.imgBanner);
            // The URL concatenates carrito's server IP, its server path, the fixed
            // "/app/logosproveedores/" folder and the logo file name. No separator is added
            // between IP and path. loadingpro is the drawable passed as the fallback while the
            // image is missing.
            img.SetUrlDrawable(carrito.geIpServidor() + carrito.getUrlServidor() + "/app/logosproveedores/" + item.logo, Resource.Drawable.loadingpro);
            return view;
        }
    }
}
