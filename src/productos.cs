/*
 * Shows the products of one category, given by the idCategoria, categoria and descripcion extras,
 * with a search box that filters the list and a cart footer. OnResume rebuilds the product list,
 * the adapter and the footer totals from carrito on every return, so cart edits made elsewhere
 * show up. The file also holds item_detalles_carrito_Adapter, which lists cart rows. Each row has
 * a delete button that updates the stored cart and a total label given by the hosting screen.
 */
using System;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Globalization;
using Java.Lang;
using RestSharp;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.Text;
using Android.Support.V4.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Toolbar = Android.Support.V7.Widget.Toolbar;
using Android.Net;
using Newtonsoft.Json;
using SQLite;
using System.Resources;

namespace solnoTra
{
    [Activity(Label = "productos", ScreenOrientation = ScreenOrientation.Portrait)]
    public class productos : AppCompatActivity
    {
        int idCategoria;
        string categoria;
        string descripcion;
        ListView lvProductos;
        List<cls_productos> tabla;
        ImageView btnCarritoFooter;
        TextView txtValorTotal;
        TextView txtCantidad;
        Android.Support.V7.Widget.SearchView _searchView;
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        private item_productos_Adapter _adapter;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.productos);

            // 0 is the default when the extra is missing.
            idCategoria = this.Intent.GetIntExtra("idCategoria", 0);
            categoria = this.Intent.GetStringExtra("categoria");
            descripcion = this.Intent.GetStringExtra("descripcion");

            var toolbar = FindViewById<Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.Title = categoria;
            SupportActionBar.Subtitle = descripcion;
            SupportActionBar.SetIcon(Resource.Drawable.ic_launcher);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            btnCarritoFooter = FindViewById<ImageView>(Resource.Id.btnCarritoFooter);
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
            txtCantidad = FindViewById<TextView>(Resource.Id.txtCantidad);

            btnCarritoFooter.Click += (b, e) =>
            {
                md_carrito carrito = new md_carrito();

                // The cart screen opens only when getValorCompra is non-zero; otherwise a toast
                // appears.
                if (carrito.getValorCompra() != 0)
                {
                    StartActivity(typeof(detalles_carrito));
                }
                else
                {
                    Toast.MakeText(this, "No hay productos en el Carrito", ToastLength.Short).Show();
                }
            };
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_productos, menu);

            var item = menu.FindItem(Resource.Id.action_search);
            var searchItem = MenuItemCompat.GetActionView(item);
            // The action view of action_search is cast to the support SearchView with JavaCast so
            // its query events can be used.
            _searchView = searchItem.JavaCast<Android.Support.V7.Widget.SearchView>();

            // Each text change passes the full query to the adapter's filter. _adapter is read
            // when the event fires, so the adapter set by the latest OnResume is the one filtered.
            _searchView.QueryTextChange += (s, e) => _adapter.Filter.InvokeFilter(e.NewText);

            _searchView.QueryTextSubmit += (s, e) =>
            {
                Toast.MakeText(this, "Resultado de la búsqueda : " + e.Query, ToastLength.Short).Show();

                // Handled = true marks the submit as consumed, so the SearchView does not run its
                // default submit action.
                e.Handled = true;
            };

            // The listener reads the activity's adapter on collapse, so an adapter rebuilt later in
            // OnResume is the one cleared.
            MenuItemCompat.SetOnActionExpandListener(item, new SearchViewExpandListener(this));
            return true;
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }

        private class SearchViewExpandListener : Java.Lang.Object, MenuItemCompat.IOnActionExpandListener
        {
            private readonly productos _activity;

            public SearchViewExpandListener(productos activity)
            {
                _activity = activity;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                // Collapsing sends an empty query to the filter. Returning true lets the collapse
                // go ahead.
                _activity._adapter.Filter.InvokeFilter("");
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                // Returning true allows the search item to expand.
                return true;
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            md_carrito carrito = new md_carrito();

            // The product list is re-read from carrito for the current category on every resume.
            tabla = carrito.getProductosXCategoria(idCategoria);

            // The adapter receives both footer labels along with the list.
            _adapter = new item_productos_Adapter(this, tabla, txtValorTotal, txtCantidad);

            lvProductos = FindViewById<ListView>(Resource.Id.lvProductos);
            lvProductos.Adapter = _adapter;

            txtCantidad.Text = carrito.countProductos().ToString();
            // The footer total uses the es-CO currency format, like the rest of the screen.
            txtValorTotal.Text = carrito.getValorCompra().ToString("C", nfi);
        }
    }

    /// <summary>
    /// Lists cart rows with a title-cased name and brand, a quantity line, and a line total of
    /// valor times carrito in es-CO currency. It serves both the cart and the saved-orders screen
    /// and picks the store call on delete by the type of the hosting activity.
    /// </summary>
    public class item_detalles_carrito_Adapter : BaseAdapter<cls_productos>
    {
        private List<cls_productos> items;
        private Activity context;
        private ImageButton btnEliminar;
        private TextView txtValortotal;
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        public item_detalles_carrito_Adapter(Activity context, List<cls_productos> items, TextView txtValortotal) : base()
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

        public override cls_productos this[int position]
        {
            get { return items[position]; }
        }


        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView;
            var item = items[position];
            md_carrito carrito = new md_carrito();

            // A new row is inflated on every call, even when a recycled view is passed, so each
            // row gets a fresh delete button with exactly one click handler.
            view = LayoutInflater.From(context).Inflate(Resource.Layout.item_carrito, null);

            // ToTitleCase follows the current culture and leaves words written entirely in
            // capitals unchanged; for example, "leche entera" becomes "Leche Entera".
            view.FindViewById<TextView>(Resource.Id.txtNombreProducto).Text = CultureInfo.CurrentCulture.TextInfo.ToTitleCase(item.nombre + " " + item.marca);
            // For example, cantidad 500, unit "g" and carrito 3 read "500 g X 3".
            view.FindViewById<TextView>(Resource.Id.txtCantidad).Text = item.cantidad + " " + item.nombreUnidad + " X " + item.carrito;
            // Line total: valor 2500 with carrito 3 gives 7500, formatted with the es-CO currency
            // format.
            view.FindViewById<TextView>(Resource.Id.txtValorProducto).Text = (item.valor * item.carrito).ToString("C", nfi);
            // The field is overwritten by each row. The handler below captures this row's item, so
            // each button deletes its own row.
            btnEliminar = view.FindViewById<ImageButton>(Resource.Id.btnEliminar);

            btnEliminar.Click += (sender, e) =>
            {
                // The row leaves the in-memory list first, then the stored quantity drops to 0 so
                // the recomputed total no longer counts it. In the saved-orders screen the row is
                // the saved order's, which is deleted instead.
                items.Remove(item);
                if (context is pedidosGuardados)
                {
                    carrito.eliminarPedidoGuardado(item.idProducto);
                    txtValortotal.Text = carrito.getValorCompraPedidosGuardados().ToString("C", nfi);
                }
                else
                {
                    carrito.updateCantidadCarrito(item.idProducto, 0);
                    txtValortotal.Text = carrito.getValorCompra().ToString("C", nfi);
                }

                // NotifyDataSetChanged makes the ListView re-read Count from the shortened list
                // and redraw without the removed row.
                NotifyDataSetChanged();
            };

            return view;
        }
    }
}
