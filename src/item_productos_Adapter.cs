using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// Product list adapter: each row has plus and minus buttons that write the quantity to the
    /// local cart database and refresh the total and the item count shown by the hosting screen.
    /// </summary>
    public class item_productos_Adapter : BaseAdapter<cls_productos>, IFilterable
    {

        /// <summary>
        /// Holds the unfiltered list; it is filled lazily on the first filter run so that later
        /// searches always start from the full list and not from an earlier result.
        /// </summary>
        List<cls_productos> _originalData;

        // Variables para el manejo del item_productos_Adapter
        private List<cls_productos> items;
        private readonly Activity context;
        //la información acumulada por el evento de los botones sumar/restar
        private TextView txtValorTotal;
        private TextView txtCantidad;
        ImageButton btnMas, btnMenos;
        EditText txtNumero;
        //formato de la moneda
        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;


        public item_productos_Adapter(Activity context, List<cls_productos> items, TextView txtValorTotal, TextView txtCantidad)
        {
            //Inicializamos variables con un constructor del adaptador, que reciba el listado de  
            //ítems, el contexto o Activity desde el cual llamamos al ListView personalizado
            this.context = context;
            this.items = items;
            this.txtValorTotal = txtValorTotal;
            this.txtCantidad = txtCantidad;
            // The filter keeps a reference to this adapter so it can read the original list and
            // replace the visible items.
            Filter = new ChemicalFilter(this);
            
        }

        #region implemented abstract members of BaseAdapter

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        //variable de tipo int que devuelve la cantidad de registros (deben de poner directamente el llamado a la propiedad del listado)
        public override int Count
        {
            get { return items.Count; }
        }

        public override cls_productos this[int position]
        {
            get { return items[position]; }
        }


        //función GetView(), indica cómo se debe de ir “pintando” cada uno de los registros
        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var row = convertView;
            var item = items[position];

            // A new row is inflated on every call and convertView is ignored, so the click
            // handlers below are attached to a fresh row each time and are never stacked on a
            // recycled one.
            row = LayoutInflater.From(context).Inflate(Resource.Layout.ItemProductsView, null, false);
            btnMas = row.FindViewById<ImageButton>(Resource.Id.btnMas);
            btnMenos = row.FindViewById<ImageButton>(Resource.Id.btnMenos);
            
            row.FindViewById<EditText>(Resource.Id.txtCarrito).Text = item.carrito.ToString();
            
            // Each press adds 1 to the number in the row's text box, stores it on the item and in
            // the cart, then reads the cart total and the product count back from the database, so
            // the two totals match what was saved.
            btnMas.Click += delegate
            {
                //recuperamos la info del txtNumero en el fregmento de productos
                txtNumero = row.FindViewById<EditText>(Resource.Id.txtCarrito);
                // An empty or unreadable box counts as 0.
                int n;
                int.TryParse(txtNumero.Text, out n);
                n++;//aumentamos en 1
                txtNumero.Text = n.ToString();
                item.carrito = n;
                //actualizamos la database interna con el número de productos
                md_carrito carrito = new md_carrito();
                carrito.updateCantidadCarrito(item.idProducto, n);

                //además el valor total a cacular


                txtValorTotal.Text = carrito.getValorCompra().ToString("C", nfi);
                txtCantidad.Text = carrito.countProductos().ToString();
                NotifyDataSetChanged();
                //refresca el valor en la base de datos (sqlite).
            };

            // Minus never goes below 0: at 0 nothing is written to the database and the box is
            // reset to 0.
            btnMenos.Click += delegate
            {
                txtNumero = row.FindViewById<EditText>(Resource.Id.txtCarrito);
                int n;
                int.TryParse(txtNumero.Text, out n);
                if (n > 0)
                {
                    n--;
                    //actualizamos la database interna con el número de productos
                    md_carrito carrito = new md_carrito();
                    carrito.updateCantidadCarrito(item.idProducto, n);
                    //además el valor total a cacular


                    txtValorTotal.Text = carrito.getValorCompra().ToString("C", nfi);
                    txtCantidad.Text = carrito.countProductos().ToString();
                    NotifyDataSetChanged();
                    //refresca el valor en la base de datos (sqlite).
                        
                }//si no tenemos productos en el listado de productos



                else
                {
                    n = 0;
                }

                // Both branches end here, so the box and item.carrito always agree after a press.
                txtNumero.Text = n.ToString();
                item.carrito = n;
            };
            //Personalizamos las fuentes, primera letra en Mayúscula...etc.
            row.FindViewById<TextView>(Resource.Id.txtVistaNombre).Text = (System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.nombre + " " + item.marca));

            row.FindViewById<TextView>(Resource.Id.txtVistaCantidad).Text = item.cantidad +" "+item.nombreUnidad;

            // Prices use the es-CO currency format; for example 12500 comes out as a peso amount
            // with Colombian separators.
            row.FindViewById<TextView>(Resource.Id.txtVistaValor).Text = item.valor.ToString("C", nfi);
            //Personalizamos las fuentes, primera letra en Mayúscula...etc.
            row.FindViewById<TextView>(Resource.Id.txtVistaDescripcion).Text = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.descripcion);

            return row;
        }
        #endregion

        #region Implemented members of IFilterable

        public Filter Filter { get; private set; }

        //Obteemos los datos desde la clase para filtrar contenido
        class ChemicalFilter : Filter
        {
            readonly item_productos_Adapter _adapter;

            public ChemicalFilter(item_productos_Adapter adapter)
            {
                _adapter = adapter;
            }

            /// <summary>
            /// Runs off the UI thread; the match is case-insensitive and checks whether the product
            /// name contains the typed text.
            /// </summary>
            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {

                var returnObj = new FilterResults();
                var results = new List<cls_productos>();
                if (_adapter._originalData == null)
                    _adapter._originalData = _adapter.items;

                // A null constraint returns an empty result with no values, so PublishResults must
                // handle a null Values.
                if (constraint == null) return returnObj;
                if (_adapter._originalData != null && _adapter._originalData.Any())
                {
                    // Compare constraint to all names lowercased. 
                    // It they are contained they are added to results.
                    results.AddRange(
                        _adapter._originalData.Where(
                            items => items.nombre.ToLower().Contains(constraint.ToString().ToLower())));
                }

                // Nasty piece of .NET to Java wrapping, be careful with this!
                returnObj.Values = Java.Lang.Object.FromArray(results.Select(r => r.ToJavaObject()).ToArray());
                returnObj.Count = results.Count();

                constraint.Dispose();

                return returnObj;
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                // Replaces the visible list with the matches; _originalData keeps the full set for
                // the next search.
                // A null constraint publishes no values, and the list stays as it is.
                if (results.Values != null)
                    using (var values = results.Values)
                        _adapter.items = values.ToArray<Java.Lang.Object>()
                            .Select(r => r.ToNetObject<cls_productos>()).ToList();

                _adapter.NotifyDataSetChanged();

                // Don't do this and see GREF counts rising
                constraint?.Dispose();
                results.Dispose();
            }
        }// Filter


        public override void NotifyDataSetChanged()
        {
            base.NotifyDataSetChanged();
        }



        #endregion

    }

}
