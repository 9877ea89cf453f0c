/*
 * Launcher screen. Before building its layout it checks the network, prepares the local database,
 * loads active suppliers and downloads stores. It then builds a tabbed pager and a row of category
 * buttons. Each store category button opens activity_main with an int "tipo" extra from 1 to 6.
 * Recargas opens selectOperador and the suppliers image opens ListaProveedores. When Play Services
 * is available, RegistrationIntentService is started. The cart button opens detalles_carrito only
 * when the cart total is non-zero.
 */
using System;
using System.Threading;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Gms.Common;
using Android.Support.V4.View;
using Android.Support.V7.App;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using System.Globalization;

namespace solnoTra
{
    [Activity(Label = "@string/AppName", MainLauncher = true, ScreenOrientation = ScreenOrientation.Portrait)]
    public class categoriaPrincipalNegocios : AppCompatActivity
    {
        private List<cls_tiendas> datosTienda;

        private NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        private ListView lvTiendas;

        private Button btnCarritoFooter;

        private TextView txtValorTotal;

        /// <summary>
        /// The contador.
        /// </summary>
        private TextView contador;

        public ViewPager pager;

		/// <summary>
		/// Resource URI built from the package name "solnoTra.solnoTra" and the icon drawable id.
		/// </summary>
		string srcPath2 = "android.resource://" + "solnoTra" + '.' + "solnoTra" + '/' + Resource.Drawable.icon;
		Button btnTiendas,btnRecargas,btnDroguerias,btnRestaurantes,btnFerreterias,btnMiscelanea,btnLicorerias;
		ImageButton btnProveedores,btnRegalo;
		LinearLayout Lineal;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            // lanzador runs before SetContentView. Without a network it shows a toast and calls
            // Finish, but OnCreate still goes on to build the layout.
            this.lanzador(this, EventArgs.Empty);
            this.SetContentView(Resource.Layout.home_principal);

            var toolbar = this.FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            this.SetSupportActionBar(toolbar);
            this.btnCarritoFooter = this.FindViewById<Button>(Resource.Id.btnCarritoFooter);
        
            this.contador = this.FindViewById<TextView>(Resource.Id.txtCantidad);
            this.btnCarritoFooter.Click += (b, e) =>
                {
                    // A new md_carrito is made on each click, so the total reflects items added in
                    // other screens.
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

            var pager = this.FindViewById<ViewPager>(Resource.Id.viewpager);
            pager.Adapter = new MyPagerAdapter(this.SupportFragmentManager);

            // With the limit set to the page count, every tab stays alive offscreen and is not
            // rebuilt when the user swipes.
            pager.OffscreenPageLimit = pager.Adapter.Count;

            var tabs = this.FindViewById<com.refractored.PagerSlidingTabStrip>(Resource.Id.pager_tabs);

            // Binding the tab strip to the pager keeps tab selection and swiping in step.
            tabs.SetViewPager(pager);

			btnTiendas=FindViewById<Button>(Resource.Id.btnTienda);
			btnRecargas = FindViewById<Button> (Resource.Id.btnRecarga);
			btnDroguerias = FindViewById<Button> (Resource.Id.btnDroguerias);
			btnRestaurantes = FindViewById<Button> (Resource.Id.btnRestaurante);
			btnFerreterias = FindViewById<Button> (Resource.Id.btnFerreteria);
			btnProveedores = FindViewById<ImageButton> (Resource.Id.imgb_Proveedores);
			btnMiscelanea = FindViewById<Button> (Resource.Id.btnMiscelaneo);
			btnLicorerias = FindViewById<Button> (Resource.Id.btnLicoreria);

			// The service starts only on a true result. The check itself may show a toast or
			// finish the activity.
			if (IsPlayServicesAvailable()) {
				var intent = new Intent (this, typeof(RegistrationIntentService));
				StartService (intent);
			}

			// Every dialog-backed button follows the same shape: a progress dialog on the UI
			// thread, a worker thread that starts the target activity with a slide animation, and
			// a dismiss posted back through RunOnUiThread.
			btnProveedores.Click += async (sender, e) =>  {
					
				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	

				new Thread(new ThreadStart(delegate
					{
						progres.Show();

						var activity3 = new Intent (this, typeof (ListaProveedores));
						StartActivity (activity3);
						// The push_up animations apply to the activity switch just requested.
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
				
			};

			btnTiendas.Click +=  (object sender, EventArgs e) =>  {

				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	

				new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						// This button sends tipo 1 under the key "tipo". Restaurantes sends 2,
						// ferreterias 3, droguerias 4, miscelanea 5 and licorerias 6; nothing else
						// differs between these handlers.
						int tipo=1;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
					 
			};

			btnRestaurantes.Click += (object sender, EventArgs e) =>  {

				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	
				new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						int tipo=2;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
			};
					
			

			btnFerreterias.Click += (object sender, EventArgs e) =>  {

				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	
						new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						int tipo=3;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
			};

			btnRecargas.Click += (object sender, EventArgs e) =>  {
				
				// Recargas uses no dialog and no thread; it opens selectOperador directly.
				var activity2 = new Intent (this, typeof (selectOperador));
				StartActivity (activity2);
			
			};

			btnDroguerias.Click += (object sender, EventArgs e) =>  {


				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	
				new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						int tipo=4;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
			};

			btnMiscelanea.Click+= (object sender, EventArgs e) =>  {
				

				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	
				new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						int tipo=5;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
			};
		
			btnLicorerias.Click+= (object sender, EventArgs e) =>  {


				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Datos...", true);	
				new Thread(new ThreadStart(delegate
					{
						progres.Show();
						var activity2 = new Intent (this, typeof (activity_main));
						int tipo=6;
						activity2.PutExtra("tipo",tipo);
						StartActivity (activity2);
						OverridePendingTransition(Resource.Animation.push_up_in,Resource.Animation.push_up_out);
						RunOnUiThread(() => 
							{
								progres.Dismiss();
							});
					})).Start();
			};
        }

		/// <summary>
		/// Startup sequence, run only with a live connection: create the database, insert
		/// categories, load active suppliers, then download stores. The sender and event arguments
		/// are not used.
		/// </summary>
		private void lanzador(Object sender, EventArgs e) { 
			if (compruebaRed () ) {
			
				md_carrito carrito=new md_carrito();
				// The results of createDatabase and insertarCategorias are only written to the
				// console and do not affect the flow.
				Console.WriteLine(carrito.createDatabase());
				Console.WriteLine(carrito.insertarCategorias());
				carrito.getProveedoresActivos();

				// descargarTiendas returns a string, and only the exact text "0" counts as
				// failure. Any other text starts activity_main on top of this screen.
				if(carrito.descargarTiendas().Equals("0")){

					Toast.MakeText (this, Resource.String.error_description_no_descargo, ToastLength.Long).Show(); 

				}else{
					StartActivity (typeof(activity_main));
				}
	
			}else{
				Toast.MakeText (this, Resource.String.error_description_no_internet, ToastLength.Long).Show(); 
				// With no connection the launcher closes itself after the toast.
				Finish();
			}

		}

		/// <summary>
		/// Returns true only for ConnectionResult.Success. A user-recoverable error shows the
		/// library's error text and keeps the screen open. Any other failure shows a toast and
		/// finishes the activity. Both failure paths return false.
		/// </summary>
		public bool IsPlayServicesAvailable()
		{
			int resultCode = GooglePlayServicesUtil.IsGooglePlayServicesAvailable(this);
			if (resultCode != ConnectionResult.Success)
			{
				if (GooglePlayServicesUtil.IsUserRecoverableError(resultCode))
					Toast.MakeText(this, GooglePlayServicesUtil.GetErrorString(resultCode),ToastLength.Short).Show();
				else
				{
					Toast.MakeText(this, "Sorry, this device is not supported",ToastLength.Short).Show();
					Finish();
				}
				return false;
			}
			else
				return true;
		}

		/// <summary>
		/// Reports connectivity from ActiveNetworkInfo. No active network (null) and a network that
		/// is not yet connected both give false.
		/// </summary>
		public bool compruebaRed() { 
			ConnectivityManager check = (ConnectivityManager)GetSystemService (Context.ConnectivityService);
			var activeConnection = check.ActiveNetworkInfo;
			if ((activeConnection != null) && activeConnection.IsConnected) {

				return true;
			} else {
				return false;
			}
		}     

		protected override void OnResume ()
		{
			base.OnResume ();
		}
    }
}
