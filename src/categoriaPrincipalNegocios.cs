using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Globalization;

namespace solnoTra
{
    /// <summary>
    /// Launcher activity. It sets up the tabbed store pager and a cart button that opens the cart
    /// only when the cart has a value.
    /// </summary>
    [Activity(Label = "@string/AppName", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class categoriaPrincipalNegocios : AppCompatActivity
    {
        private List<cls_tiendas> datosTienda;

        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        private ListView lvTiendas;

        private Button btnCarritoFooter;

        private TextView txtValorTotal;

        /// <summary>
        /// The cantdaor.
        /// </summary>
        private TextView cantdaor;

        public ViewPager pager;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            this.SetContentView(Resource.Layout.home_principal);

            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);
            this.btnCarritoFooter = this.FindViewById<Button>(Resource.Id.btnCarritoFooter);
        
            this.cantdaor = this.FindViewById<TextView>(Resource.Id.txtCantidad);
            this.btnCarritoFooter.Click += (b, e) =>
                {
                    md_carrito carrito = new md_carrito();

                    if (carrito.getValorCompra() != 0)
                    {
                        this.StartActivity(typeof(detalles_carrito));
                    }
                    else
                    {
                        Toast.MakeText(this, "No hay productos en el Carrito", ToastLength.Short).Show();
                    }
                };

            // This local hides the public pager field, so that field is never assigned here.
            var pager = this.FindViewById<ViewPager>(Resource.Id.viewpager);

            // With the limit set to the page count, every tab stays alive offscreen and is not
            // rebuilt when the user swipes. This reads pager.Adapter, so an adapter has to be set
            // on the pager before this line runs.
            pager.OffscreenPageLimit = pager.Adapter.Count;

            var tabs = this.FindViewById<Refractored.PagerSlidingTabStrip.PagerSlidingTabStrip>(Resource.Id.pager_tabs);

            tabs.SetViewPager(pager);
        }
    }
}
