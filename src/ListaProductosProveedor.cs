/*
 * Lists one category's products for the active provider and keeps a footer with the cart's item
 * count and total. OnCreate reads the category id and name from the intent, titles the toolbar
 * with the category and the provider's company, and wires the cart button. OnResume rebuilds the
 * list adapter from the cart store each time the screen comes back, so quantities changed on other
 * screens show up. The search menu filters that adapter by product name while text is typed and
 * clears the filter when the search view collapses.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;

namespace solnoTra
{
    [Activity(Label = "ListaProductosProveedor", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListaProductosProveedor : AppCompatActivity
    {
        /// <summary>
        /// Comes from the intent extra and is 0 when the extra is missing; OnResume uses it to load
        /// the products.
        /// </summary>
        private int idCategoria;
        private string categoria,descripcion;
        private ListView lvProductos;
        private List<cls_productos_proveedor> tabla;
        item_productos_proveedor_Adapter _adapter;
        Android.Support.V7.Widget.SearchView _searchView;
        private ImageView btnCarritoFooter;
        private TextView txtValorTotal;
        private TextView txtCantidad;
        private md_carrito carrito = new md_carrito();
        /// <summary>
        /// Colombian number format, so totals print with '.' for thousands and ',' for decimals.
        /// </summary>
        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.listaProductosProveedor);
            idCategoria = Intent.GetIntExtra("idCategoria", 0);
            categoria = Intent.GetStringExtra("categoria");
            descripcion = Intent.GetStringExtra("descripcion");
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            var proveedor = carrito.getProveedorActivo();
            SupportActionBar.Title = categoria;
            // Requires an active provider in the cart store, because the subtitle reads its
            // company name.
            SupportActionBar.Subtitle = proveedor.empresa;
            SupportActionBar.SetIcon(Resource.Drawable.less);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            btnCarritoFooter = FindViewById<ImageView>(Resource.Id.btnCarritoFooter);
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
            txtCantidad = FindViewById<TextView>(Resource.Id.txtCantidad);

            btnCarritoFooter.Click += (b, e) =>
            {
                // A zero total counts as an empty cart, and only a message dialog is shown.
                if (carrito.getValorCompraP() != 0)
                {
                    StartActivity(typeof(detalles_carrito_proveedor));
                }
                else
                {
                    Android.App.AlertDialog.Builder dialog = new Android.App.AlertDialog.Builder(this);
                    Android.App.AlertDialog alert = dialog.Create();
                    alert.SetMessage("No hay productos en el Carrito");
                    alert.SetButton("OK", delegate
                    {
                    });
                    alert.Show();
                    return;
                }
            };
		}

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.SearchMenu, menu);

            var searchItem = menu.FindItem(Resource.Id.search);

            var searchView = searchItem.ActionView;
            _searchView = searchView.JavaCast<Android.Support.V7.Widget.SearchView>();

            _searchView.QueryTextChange += (s, e) =>
            {
                // Reads _adapter when the text changes, so it filters whichever adapter OnResume
                // built most recently.
                _adapter.Filter.InvokeFilter(e.NewText);
            };

            _searchView.QueryTextSubmit += (s, e) =>
            {
                Toast.MakeText(this, "Resultado de la búsqueda : " + e.Query, ToastLength.Short).Show();
                // Marking the submit as handled means only the toast runs.
                e.Handled = true;
            };

            // The listener reads the activity's adapter on collapse, so an adapter rebuilt later in
            // OnResume is the one cleared.
            MenuItemCompat.SetOnActionExpandListener(searchItem, new SearchViewExpandListener(this));

            return true;
        }

        private class SearchViewExpandListener : Java.Lang.Object, MenuItemCompat.IOnActionExpandListener
        {
            private readonly ListaProductosProveedor _activity;

            public SearchViewExpandListener(ListaProductosProveedor activity)
            {
                _activity = activity;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                // An empty query matches every name, because every string contains the empty
                // string, so the full list comes back.
                _activity._adapter.Filter.InvokeFilter("");
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                // Returning true lets the search view expand.
                return true;
            }
        }
		public override bool OnOptionsItemSelected(IMenuItem item)
		{
			switch (item.ItemId)
			{
				case Android.Resource.Id.Home:
					// The up arrow only closes this screen and returns to the previous activity.
					this.Finish();
					return true;
			}
			return base.OnOptionsItemSelected(item);
		}

		protected override void OnResume()
        {
            base.OnResume();
            // Uses a fresh cart store instance for the reload instead of the field.
            md_carrito carrito = new md_carrito();
            tabla = carrito.getProductosPCategorias(idCategoria);
            // The new adapter starts with the full product list and has no saved original list
            // until a search runs on it.
            _adapter = new item_productos_proveedor_Adapter(this, tabla ,txtValorTotal, txtCantidad);

            lvProductos = FindViewById<ListView>(Resource.Id.lvProductos);
            lvProductos.Adapter = _adapter;

            txtCantidad.Text = carrito.countProductosP().ToString();
            // Both footer values are recomputed from the store, so they match the quantities just
            // loaded.
            txtValorTotal.Text = carrito.getValorCompraP().ToString("C", nfi);
        }
    }
}
