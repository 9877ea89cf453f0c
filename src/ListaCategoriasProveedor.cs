/*
 * Lists the active supplier's product categories and shows a cart footer with the item count and
 * the total in es-CO currency format. Categories are read from carrito once in OnCreate, and the
 * same list backs the adapter, so a tapped position indexes straight into it. Tapping a category
 * loads that category's products on a worker thread. When the load returns,
 * ListaProductosProveedor opens with the category's id, name and description as extras. OnResume
 * refreshes the footer each time the screen comes back, so cart changes made in later screens show
 * here.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using SQLite;
using System;
using Android.Content.PM;
using System.Collections.Generic;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using System.Globalization;
using Android.Content.Res;
using Android.Graphics;
using System.Threading;
using Actionbar = Android.Support.V7.App.ActionBar;

namespace solnoTra
{
    [Activity(Label = "ListaCategoriasProveedor", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListaCategoriasProveedor : AppCompatActivity
    {
        /// <summary>
        /// Store used by OnCreate and the item click; the menu handler and OnResume each build
        /// their own md_carrito instead.
        /// </summary>
        md_carrito carrito = new md_carrito();
        ListView lvCategorias;
        /// <summary>
        /// The same list instance is handed to the adapter, so a ListView position maps directly to
        /// an element here.
        /// </summary>
        List<cls_categorias_proveedor> categorias;
        ImageView btnCarritoFooter;
        TextView txtValorTotal;
        TextView txtCantidad;
        Android.Widget.ShareActionProvider actionProvider;
        /// <summary>
        /// The es-CO format is used with "C" for totals, so '.' groups thousands and ',' marks
        /// decimals.
        /// </summary>
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.lista_categorias_proveedor);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetIcon(Resource.Drawable.ic_dist);

            lvCategorias = FindViewById<ListView>(Resource.Id.lvCategorias);

            SupportActionBar.Title = "SolnoTra";
            SupportActionBar.Subtitle = "Categorias de Productos";
            // The category list is fetched only here, so categories changed elsewhere show up only
            // when the activity is recreated.
            categorias = carrito.getAllCategoriasProveedor();
            lvCategorias.Adapter = new item_categorias_proveedor_Adapter(this, categorias);
            lvCategorias.ItemClick += OnListItemClick;

            btnCarritoFooter = FindViewById<ImageView>(Resource.Id.btnCarritoFooter);
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtValorTotal);
            txtCantidad = FindViewById<TextView>(Resource.Id.txtCantidad);

            btnCarritoFooter.Click += (b, e) =>
            {
                // The supplier cart opens only when its total is non-zero; a total of 0 gives a
                // toast and keeps the user here.
                if (carrito.getValorCompraP() != 0)
                {
                    StartActivity(typeof(detalles_carrito_proveedor));
                }
                else
                {
                    Toast.MakeText(this, "No hay productos en el Carrito", ToastLength.Short).Show();
                }
            };
        }

        void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var categoriaItems = categorias[e.Position];

            Intent i = new Intent(this, typeof(ListaProductosProveedor));
            i.PutExtra("idCategoria", categoriaItems.idcategoria);
            i.PutExtra("categoria", categoriaItems.nombrecategoria);
            i.PutExtra("descripcion", categoriaItems.descripcion);

            // ProgressDialog.Show already displays the dialog; the true argument makes it
            // indeterminate, because the load has no known length.
            var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Comprobando información!", true);
            progressDialog.Show();

            // The intent is fully built before the thread starts, so the worker only has to load
            // data and post StartActivity back.
            new Thread(new ThreadStart(delegate
            {
                cls_proveedores proveedor = carrito.getProveedorActivo();

                // The return value is ignored; the call runs to completion before StartActivity is
                // posted, so the next screen opens only after the load returns.
                carrito.getProductosPorCategoria(proveedor.db, categoriaItems.idcategoria);

                // Two separate posts run in order on the UI thread: first the next activity
                // starts, then the dialog closes.
                RunOnUiThread(() =>
                {   
                    StartActivity(i);
                });

                RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();
                });

            })).Start();
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_categorias_proveedor, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            // A fresh md_carrito is created here instead of using the field.
            md_carrito carrito = new md_carrito();

            switch (item.ItemId)
            {
                case Resource.Id.menu_cerrar_session:
                    carrito.cerrarSession();
                    Finish();
                    return true;
                case Resource.Id.menu_countreset:
                    // Only a toast follows the reset; the footer labels keep the old values until
                    // the next OnResume.
                    carrito.countReset();
                    Toast.MakeText(this, Resources.GetString(Resource.String.carrito_limpio), ToastLength.Short).Show();
                    return true;
                case Resource.Id.menu_registrarvisita:
                    Intent i = new Intent(this, typeof(RegistrarVisita));
                    StartActivity(i);
                    return true;
                case Resource.Id.menu_lote:
                    Intent lote = new Intent(this, typeof(Devoluciones));
                    StartActivity(lote);
                    return true;
                // The up arrow enabled in OnCreate arrives as Android's Home id and simply
                // finishes the screen.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();

            md_carrito carrito = new md_carrito();

            // Count and total are re-read on every resume, which covers returns from the cart and
            // product screens.
            txtCantidad.Text = carrito.countProductosP().ToString();
            txtValorTotal.Text = carrito.getValorCompraP().ToString("C", nfi);

        }
    }
}
