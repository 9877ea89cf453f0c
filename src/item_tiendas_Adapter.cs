/*
 * Binds store records to rows of item_tiendas_y_promociones. Each row shows name, municipality and
 * neighborhood, address, phones, a rounded rating and a logo fetched from the server. The row
 * border turns red or green depending on whether the store is open. Recycled rows are reused when
 * ListView passes one.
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
    public class item_tiendas_Adapter : BaseAdapter<cls_tiendas>
    {
        List<cls_tiendas> items;
        Activity context;
        Button btnVotacion;
        md_carrito carrito = new md_carrito();

        public item_tiendas_Adapter(Activity context, List<cls_tiendas> items) : base()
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

        public override cls_tiendas this[int position]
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
                view = LayoutInflater.From(context).Inflate(Resource.Layout.item_tiendas_y_promociones, null, false);
            }


            view.FindViewById<TextView>(Resource.Id.txtNombreItem).Text = item.nombre;
            // Municipality and neighborhood are joined with a single space; landline and mobile
            // numbers are joined with " - ".
            view.FindViewById<TextView>(Resource.Id.txtDireccion).Text = item.nombremunicipio + " " + item.nombrebarrios;
            view.FindViewById<TextView>(Resource.Id.txtDetalle).Text = item.direccion;
            view.FindViewById<TextView>(Resource.Id.txtServicios).Text = item.telefonos + " - " + item.celulares;
            // The rating is rounded to one decimal with the default to-even rule, then printed in
            // the current culture. For example, 4.25 shows as 4.2 and 3.76 as 3.8.
            view.FindViewById<TextView>(Resource.Id.txtCalificacion).Text = System.Math.Round(item.calificacion, 1).ToString();

            var img = view.FindViewById<ImageView>(Resource.Id.imgBanner);
            // The logo URL is the server IP, the server path, "/app/logos/" and the store's url
            // field, with loadingpro passed as the fallback drawable.
            img.SetUrlDrawable(carrito.geIpServidor() + carrito.getUrlServidor() + "/app/logos/" + item.url, Resource.Drawable.loadingpro);

            // An abierta value of 0 gives the red border, and any other value gives green. Both
            // branches set the background, so a recycled row never keeps the old color.
            if(item.abierta == 0)
                view.FindViewById<LinearLayout>(Resource.Id.listTiendas).SetBackgroundResource(Resource.Drawable.textview_border_rojo);
            else
                view.FindViewById<LinearLayout>(Resource.Id.listTiendas).SetBackgroundResource(Resource.Drawable.textview_border_verde);
            return view;
        }
    }
}
