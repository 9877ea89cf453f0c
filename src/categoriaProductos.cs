/*
 * Shows the categories of the store chosen in the store tabs, with the store banner on top and a
 * footer showing the cart's item count and total. Categories come from md_carrito's stored list,
 * and tapping one opens productos for that category. The footer cart button opens detalles_carrito
 * only when the cart total is not zero, and OnResume refreshes the footer each time the screen
 * comes back. The menu offers a rating dialog that sends stars and a comment through md_carrito.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Widget;
using Android.Support.V7.Widget;
using System.Globalization;
using Android.Content;


namespace solnoTra
{
    [Activity(Label = "solnoTra", Icon = "@drawable/icon", ScreenOrientation = Android.Content.PM.ScreenOrientation.Portrait)]
    public class categoriaProductos : AppCompatActivity
    {
        /// <summary>
        /// es-CO number format, used with the "C" format in OnResume to print the cart total in
        /// that culture's currency style.
        /// </summary>
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;
        private ListView lvCategorias;
        List<cls_categorias> lista;
        ImageView btnCarritoFooter;
        /// <summary>
        /// A single carrito serves the banner URL, the category list, the cart button and the
        /// rating; OnResume reads through a fresh one.
        /// </summary>
        readonly md_carrito carrito = new md_carrito();
        TextView txtValorTotal;
        TextView txtCantidad;
        Android.Widget.ImageView bannerTienda;

        Android.Widget.ShareActionProvider actionProvider;


        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);

            SetContentView(Resource.Layout.lista_categorias);

            var toolBar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbarCategorias);

            SetSupportActionBar(toolBar);

            SupportActionBar.Title = "Categoría de productos";
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            bannerTienda = FindViewById<ImageView>(Resource.Id.bannerTienda);
                                                   

            int getTiendaIntent = Intent.GetIntExtra("idtienda", 0);

            var _banner = Intent.GetStringExtra("banner");

            // The banner loads only when the extra is present. The URL is server address + server
            // path + "/app/bannerApp/" + file name, and solnoTra_icon is shown as the default
            // image.
            if (!string.IsNullOrEmpty(_banner))
            {
                bannerTienda.SetUrlDrawable(carrito.geIpServidor() + carrito.getUrlServidor() + "/app/bannerApp/" + _banner, Resource.Drawable.solnoTra_icon);
            }


            // getListCategorias reads the categories that the store tab loaded just before it
            // started this screen.
            lista = carrito.getListCategorias();
            lvCategorias = FindViewById<ListView>(Resource.Id.lvCategorias);
            lvCategorias.Adapter = new item_categorias_Adapter(this, lista);
            lvCategorias.ItemClick += OnListItemClick;

            btnCarritoFooter = FindViewById<Android.Widget.ImageView>(Resource.Id.btnCarritoFooter3);
            txtValorTotal = FindViewById<Android.Widget.TextView>(Resource.Id.txtValorTotalCompras2);
            txtCantidad = FindViewById<Android.Widget.TextView>(Resource.Id.txtCantidadProductos2);

            btnCarritoFooter.Click += delegate
            {
                // A zero total counts as an empty cart, so a toast is shown instead of opening
                // detalles_carrito.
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


        void OnListItemClick(object sender, ListView.ItemClickEventArgs e)
        {
            // e.Position indexes lista, the same list the adapter shows.
            var productoView = lista[e.Position];
            var intent = new Intent(this, typeof(productos));
            intent.PutExtra("idCategoria", productoView.idCategoria); //Pasamos el valor asegurandonos que el elemento idEstado esté en realidad en el elemento clickeado en la lista
            intent.PutExtra("categoria", productoView.nombreCategoria); //Pasamos el valor
            intent.PutExtra("descripcion", productoView.descripcion);
            StartActivity(intent);
        }

        public override bool OnCreateOptionsMenu(Android.Views.IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.menu, menu);

            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(Android.Views.IMenuItem item)
        {
            Android.Widget.RatingBar ratingbar;
            Android.Widget.EditText comentario;
            Android.App.AlertDialog.Builder AD;
            switch (item.ItemId)
            {
                // The home/up arrow closes this screen and returns to the store tabs.
                case Android.Resource.Id.Home:
                    Finish();
                    return true;

                case Resource.Id.action_rating: //Realizamos la calificacion de la tienda
                    var items = LayoutInflater.Inflate(Resource.Layout.ratingbar, null);

                    AD = new Android.App.AlertDialog.Builder(this); //Alert dialog de la aplicacion
                    AD.SetView(items); //Establecemos el layout que mostrará
                    AD.SetTitle(GetString(Resource.String.calificar_tienda));
                    ratingbar = items.FindViewById<RatingBar>(Resource.Id.ratingBar);
                    comentario = items.FindViewById<EditText>(Resource.Id.edit_comentario);

                    AD.SetPositiveButton("Enviar", (e, i) =>
                    {
                        // RatingBar.Rating is a float star count. It goes with the comment text to
                        // enviarCalificacion, and the reply is only written to the console.
                        Single rating = ratingbar.Rating;

                        //Enviamos los datos y mostramos la respuesta del Webservice
                        Console.WriteLine(carrito.enviarCalificacion(rating, comentario.Text));
                    });

                    AD.SetNegativeButton("Cancelar", (e, i) => { AD.Dispose(); });
                    AD.Show();
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }

        protected override void OnResume()
        {
            base.OnResume();
            // A fresh carrito is read on every resume, so counts and totals changed in productos
            // or detalles_carrito appear when the user comes back.
            md_carrito carritoActual = new md_carrito();
            txtCantidad.Text = carritoActual.countProductos().ToString();
            txtValorTotal.Text = carritoActual.getValorCompra().ToString("C", nfi);
        }
    }
}
