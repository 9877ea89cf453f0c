/*
 * Lists customers in Android's built-in two-line row and narrows them by name through the nested
 * ClientesFilter. The filter's PerformFiltering lowers the search text and keeps each customer
 * from the saved full list whose lowered nombre contains it, then packs the matches as Java
 * objects. PublishResults unpacks them into items and calls NotifyDataSetChanged so the list
 * redraws. The items field is the state both sides share: the constructor sets it, the filter
 * replaces it, and Count, the indexer and GetView read it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// Customer rows with the name and "nit - direccion"; filtered by name from the search box.
    /// </summary>
    public class item_clientes_proveedor : BaseAdapter<cls_clientes>, IFilterable
    {
        /// <summary>
        /// Null until the first filter pass, then the list the constructor stored; filtering never
        /// reassigns it.
        /// </summary>
        private List<cls_clientes> _originalData;
        private List<cls_clientes> items;
        private Activity context;

        public item_clientes_proveedor(Activity context, List<cls_clientes> items)
        {
            this.context = context;
            // A null list becomes empty, so Count is 0 instead of throwing.
            this.items = items ?? new List<cls_clientes>();
            Filter = new ClientesFilter(this);
        }
        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }
        public override long GetItemId(int position)
        {
            // Ids are positions in the current list, so the same customer can get another id after
            // a filter.
            return position;
        }
        public override int Count
        {
            get { return items.Count; }
        }
        public override cls_clientes this[int position]
        {
            get { return items[position]; }
        }
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            View view = convertView;
            var item = items[position];

            // Both texts are rewritten on each bind, so a recycled view is safe to reuse.
            if (view == null)
            {
                view = LayoutInflater.From(context).Inflate(Android.Resource.Layout.SimpleListItem2, null, false);
            }

            view.FindViewById<TextView>(Android.Resource.Id.Text1).Text = item.nombre;
            view.FindViewById<TextView>(Android.Resource.Id.Text2).Text = item.nit + " - " + item.direccion;
            return view;
        }

        public Filter Filter { get; private set; }

        private class ClientesFilter : Filter
        {
            private readonly item_clientes_proveedor _adapter;

            public ClientesFilter(item_clientes_proveedor adapter)
            {
                _adapter = adapter;
            }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var returnObj = new FilterResults();

                // The first filter pass keeps the unfiltered list, so later searches always run
                // against all customers.
                if (_adapter._originalData == null)
                {
                    _adapter._originalData = _adapter.items;
                }

                // An empty or null search gives the whole list back.
                string texto = constraint == null ? "" : constraint.ToString().ToLower();
                // Example: typing "ANA" gives "ana", which matches "Mariana"; a null nombre counts
                // as "" and matches only an empty search.
                var filteredResults = _adapter._originalData
                    .Where(c => (c.nombre ?? "").ToLower().Contains(texto)).ToList();

                returnObj.Values = FromArray(filteredResults.Select(r => r.ToJavaObject()).ToArray());
                returnObj.Count = filteredResults.Count;

                return returnObj;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                using (var values = results.Values)
                    _adapter.items = values.ToArray<Java.Lang.Object>()
                        .Select(r => r.ToNetObject<cls_clientes>()).ToList();

                // Makes the list read Count and GetView again over the new items.
                _adapter.NotifyDataSetChanged();
            }
        }
    }
}
