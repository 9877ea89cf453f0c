/*
 * Adapts a list of supplier categories to a ListView and fills each row's name and description
 * from the item at that position. A recycled row is reused when ListView passes one; otherwise
 * item_categorias is inflated. The position doubles as the row id, and the typed indexer returns
 * the backing item.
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
    public class item_categorias_proveedor_Adapter : BaseAdapter<cls_categorias_proveedor>
    {
        List<cls_categorias_proveedor> items;
        Activity context;

        public item_categorias_proveedor_Adapter(Activity context, List<cls_categorias_proveedor> items) : base()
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
            // The row id is simply the position, so ids shift whenever the list order changes.
            return position;
        }
        public override int Count
        {
            get { return items.Count; }
        }

        public override cls_categorias_proveedor this[int position]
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
                // The layout is inflated without a parent, so layout params on the layout's root
                // are not applied from the ListView.
                view = LayoutInflater.From(context).Inflate(Resource.Layout.item_categorias, null, false);
            }

            // Both texts are set on every call, for new and recycled rows alike, so a reused row
            // never keeps the previous item's values.
            view.FindViewById<TextView>(Resource.Id.txtNombreItem).Text = item.nombrecategoria;
            view.FindViewById<TextView>(Resource.Id.txtDescripcion).Text = item.descripcion;
            return view;
        }
    }
}
