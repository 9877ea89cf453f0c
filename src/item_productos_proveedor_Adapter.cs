/*
 * Turns a category's provider products into rows where the user sets a cart quantity with plus,
 * minus or typed input, capped by the product's available stock. Each change is written to the
 * cart store at once, and the screen's total and count views are refreshed from it. The adapter
 * also offers a name filter. Its first run saves the full list, each run selects by name from that
 * saved list, and the published results replace the list the rows are drawn from.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;
using System.Globalization;
using Newtonsoft.Json.Linq;
using System.Linq;

namespace solnoTra
{
    public class item_productos_proveedor_Adapter : BaseAdapter<cls_productos_proveedor>, IFilterable
    {
        /// <summary>
        /// Holds the full list from the first search on; filtering starts from it, so clearing the
        /// query brings back every product.
        /// </summary>
        private List<cls_productos_proveedor> _originalData;
        /// <summary>
        /// The list the rows are drawn from; each filter result replaces it.
        /// </summary>
        private List<cls_productos_proveedor> items;
        private Android.App.Activity context;

        private TextView txtValorTotal;
        private TextView txtCantidad;
        private ImageButton btnMas;
        private ImageButton btnMenos;
        private EditText txtNumero;
        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;
        public item_productos_proveedor_Adapter(Activity context, List<cls_productos_proveedor> items, TextView txtValorTotal, TextView txtCantidad)
        {
            this.context = context;
            this.items = items;
            this.txtValorTotal = txtValorTotal;
            this.txtCantidad = txtCantidad;
            // Created once per adapter; the activity reaches it through the Filter property.
            Filter = new ChemicalFilter(this);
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
            var item = items[position];
            row = LayoutInflater.From(context).Inflate(Resource.Layout.itemProductosProveedor, null, false);
         
            btnMas = row.FindViewById<ImageButton>(Resource.Id.btnMas);
            btnMenos = row.FindViewById<ImageButton>(Resource.Id.btnMenos);
            txtNumero = row.FindViewById<EditText>(Resource.Id.txtNumero);
			
			// Fills the box from the item's cart quantity, so a redrawn row shows the last value
			// the handlers set.
			txtNumero.Text = item.carrito.ToString();

			btnMas.Click += (b, e) =>
            {
                txtNumero = row.FindViewById<EditText>(Resource.Id.txtNumero);
                int num;
                // A cleared box counts as 0.
                Int32.TryParse(txtNumero.Text, out num);
                // Stops at the stock level. With invinicial 5, a box showing 5 stays at 5; one
                // showing 4 becomes 5 and is saved.
                if (num < item.invinicial)
                {
                    num = num + 1;
                    // Setting the text also fires the TextChanged handler below, which stores the
                    // same value again.
                    txtNumero.Text = num.ToString();
                    item.carrito = num;
                    md_carrito carrito = new md_carrito();
                    carrito.updateCantidadCarritoP(item.idproducto, num);
					txtValorTotal.Text = carrito.getValorCompraP().ToString("N", nfi);
					txtCantidad.Text = carrito.countProductosP().ToString();
                    this.NotifyDataSetChanged();
				}
            };
            btnMenos.Click += (b, e) =>
            {
                txtNumero = row.FindViewById<EditText>(Resource.Id.txtNumero);
                int num;
                Int32.TryParse(txtNumero.Text, out num);

				// At 0 nothing is saved and the box is reset to 0, so the quantity never goes
				// below zero.
				if (num > 0)
                {
                    num = num - 1;
					md_carrito carrito = new md_carrito();
					carrito.updateCantidadCarritoP(item.idproducto, num);
					txtValorTotal.Text = carrito.getValorCompraP().ToString("N", nfi);
					txtCantidad.Text = carrito.countProductosP().ToString();
                    this.NotifyDataSetChanged();
				}
                else
                {
                    num = 0;
                }
                // Writing the box also fires TextChanged, which stores this value when it is
                // within stock.
                txtNumero.Text = num.ToString();
                 
				item.carrito = num;
            };

            txtNumero.TextChanged += (sender, e) =>
            {
                // An emptied box is skipped, so clearing the text leaves the stored quantity as it
                // was.
                if (e.Text.Count() > 0)
                {
                    md_carrito carrito = new md_carrito();
                    // Parses the typed text as a whole number; one too long for an int is above
                    // any stock.
                    int numEdit;
                    if (!Int32.TryParse(e.Text.ToString(), out numEdit))
                        numEdit = Int32.MaxValue;

                    // Within stock, for example 3 typed with invinicial 5, the store gets 3 and
                    // the footer is refreshed.
                    if (numEdit <= item.invinicial)
                    {
                        carrito.updateCantidadCarritoP(item.idproducto, numEdit);
                        txtValorTotal.Text = carrito.getValorCompraP().ToString("N", nfi);
                        txtCantidad.Text = carrito.countProductosP().ToString();
                        item.carrito = numEdit;
                    }
                    else
                    {
                        // Over stock, the stored quantity becomes 0 and a warning is shown, while
                        // the item keeps the typed number.
                        md_carrito _carrito = new md_carrito();
                        _carrito.updateCantidadCarritoP(item.idproducto, 0);
                        txtValorTotal.Text = _carrito.getValorCompraP().ToString("N", nfi);
                        txtCantidad.Text = _carrito.countProductosP().ToString();
                        item.carrito = numEdit;
                        Toast.MakeText(context, "LA CANTIDAD SOLICITADA ES MAYOR A LAS EXISTENCIAS, NO SE PODRÁ PROCESAR!", ToastLength.Long).Show();
                    }
                    
                }
            };


            row.FindViewById<TextView>(Resource.Id.p_nombre).Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase((item.nombre + " " + item.marca));
            row.FindViewById<TextView>(Resource.Id.p_cantidad).Text = (item.cantidad + " " + item.nombreunidad);
            row.FindViewById<TextView>(Resource.Id.p_valor).Text = item.valor.ToString("N",nfi);
            row.FindViewById<TextView>(Resource.Id.p_descripcion).Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase((item.descripcion));
            row.FindViewById<TextView>(Resource.Id.p_descripcion).Text = "Disponible : " + item.invinicial;

            LinearLayout etDescuento = row.FindViewById<LinearLayout>(Resource.Id.elementDescuento);

            // A non-zero discount shows the normal price and the percentage; otherwise the
            // discount block is hidden but still takes up its space.
            if(item.descuento != 0)
            {
                row.FindViewById<TextView>(Resource.Id.p_descuentoNormal).Text = item.valornormal.ToString("N", nfi);
                row.FindViewById<TextView>(Resource.Id.p_descuento).Text = item.descuento.ToString("N", nfi) + "%";
            }
            else
            {
                etDescuento.Visibility = ViewStates.Invisible;
            }


            
            return row;
        }

        public Filter Filter { get; private set; }

        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }

        private class ChemicalFilter : Filter
        {
            private readonly item_productos_proveedor_Adapter _adapter;

            public ChemicalFilter(item_productos_proveedor_Adapter adapter)
            {
                _adapter = adapter;
            }

            /// <summary>
            /// Android runs this on a worker thread. Matching is a case-insensitive substring test
            /// on nombre, so "arr" matches "Arroz".
            /// </summary>
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var returnObj = new FilterResults();
                var filteredResults = new List<cls_productos_proveedor>();

                // On the first run the current list becomes the saved full list, before any result
                // replaces items.
                if (_adapter._originalData == null)
                {
                    _adapter._originalData = _adapter.items;
                }

                if (constraint == null)
                {
                    return returnObj;
                }

                if (_adapter._originalData != null && _adapter._originalData.Any())
                {
                    filteredResults.AddRange(
                        _adapter._originalData.Where(items => items.nombre.ToLower().Contains(constraint.ToString().ToLower())));
                }


                // Results cross into Java as Java objects, so each product is wrapped here with
                // ToJavaObject and turned back with ToNetObject in PublishResults.
                returnObj.Values = FromArray(
                    filteredResults.Select(r => r.ToJavaObject()).ToArray());
                returnObj.Count = filteredResults.Count;

                constraint.Dispose();

                return returnObj;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // A null constraint publishes no values, and the list stays as it is.
                if (results.Values != null)
                    using (var values = results.Values)
                        _adapter.items = values.ToArray<Java.Lang.Object>()
                            .Select(r => r.ToNetObject<cls_productos_proveedor>()).ToList();

                // Refreshes even when no values came back, so the rows are redrawn from the
                // current list.
                _adapter.NotifyDataSetChanged();

                constraint?.Dispose();
                results.Dispose();
            }
        }
    }
}
