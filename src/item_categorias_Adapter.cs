/*
 * Feeds a list view one row per category entry, read by position from the list given to the
 * constructor. A row layout is inflated only when no recycled view comes in, and then filled with
 * name, description, a fixed "+10" text and an image. The image is either a bundled resource or
 * loaded from a URL built from server address parts that md_carrito returns.
 */
using System;
using System.Collections.Generic;

using Android.App;
using Android.Content;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    public class item_categorias_Adapter : BaseAdapter<cls_categorias>
    {
        private List<cls_categorias> items;
        private Activity context;
        /// <summary>
        /// Used only to read the server address parts for image URLs.
        /// </summary>
        md_carrito carrito = new md_carrito();
        public item_categorias_Adapter(Activity context, List<cls_categorias> items)
        {
            this.items = items;
            this.context = context;
        }

        #region implemented abstract members of BaseAdapter

        /// <summary>
        /// Callers get entries through the typed indexer below, which reads the list directly.
        /// </summary>
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The id is just the position, so it shifts when the list changes.
            return position;
        }

        //variable de tipo int que devuelve la cantidad de registros (deben de poner directamente el llamado a la propiedad del listado)
        public override int Count
        {
            get { return items.Count; }
        }

        public override cls_categorias this[int position]
        {
            get { return items[position]; }
        }

        //función GetView(), indica cómo se debe de ir “pintando” cada uno de los registros


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView;
            var item = items[position];

            // A recycled row keeps its old values, but every field is set again below, so nothing
            // from another position remains.
            if (row == null)
            {
                row = LayoutInflater.From(context).Inflate(Resource.Layout.item_categoria, null, false);
            }

            row.FindViewById<TextView>(Resource.Id.txtNombreCat).Text = item.nombreCategoria;
            row.FindViewById<TextView>(Resource.Id.txtDescripcion).Text = item.descripcion;
            row.FindViewById<TextView>(Resource.Id.txtPrecio).Text = "+10";

            // A DrawableId of 0 means no bundled image. The URL is then server address + server
            // path + "/app/categorias/" + imagen, with Resource.Drawable.icon passed along.
            if (item.DrawableId != 0)
                row.FindViewById<ImageView>(Resource.Id.imageView1).SetImageResource(item.DrawableId);
            else
                row.FindViewById<ImageView>(Resource.Id.imageView1).SetUrlDrawable(carrito.geIpServidor() + carrito.getUrlServidor() + "/app/categorias/" + item.imagen, Resource.Drawable.icon);


            return row;
        }
        #endregion

    }
}
