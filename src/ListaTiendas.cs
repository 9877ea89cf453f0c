/*
 * An Android activity that lists the stores returned by md_carrito and opens categoriaProductos
 * for a chosen store. Tapping a closed store (abierta == 0) only shows a toast. Tapping an open
 * store records it as the active store and starts a background thread that downloads its products
 * behind a progress dialog. That thread then launches the next screen, passing the store's id,
 * name and db. The options menu opens ListaProveedores.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Net;
using System.Threading;
using Android.Support.V7.App;

namespace solnoTra
{
	[Activity (Label = "ListaTiendas",
	ScreenOrientation=Android.Content.PM.ScreenOrientation.Portrait)]			
	public class ListaTiendas : AppCompatActivity
	{
		/// <summary>
		/// Shared by OnCreate, which reads the store list, and by the click handler, which records
		/// the active store and downloads products.
		/// </summary>
		md_carrito carrito = new md_carrito ();
		private ListView lvTiendas;
		private List<cls_tiendas> tiendas;
		private ShareActionProvider actionProvider;

		protected override void OnCreate (Bundle bundle)
		{
			
			base.OnCreate (bundle);
			this.SetContentView (Resource.Layout.laListaTiendas);
			var toolbar=FindViewById<Android.Support.V7.Widget.Toolbar> (Resource.Id.toolbar);
			SetSupportActionBar (toolbar);
			SupportActionBar.Title="SolnoTra";
			SupportActionBar.Subtitle="Las mejores Tiendas";
			SupportActionBar.SetIcon(Resource.Drawable.logout96);
			this.tiendas=this.carrito.getListatienda();
			this.lvTiendas=FindViewById<ListView>(Resource.Id.lvPedidos);
			// The adapter and the click handler read the same tiendas list, so a clicked row's
			// position is also its index into tiendas.
			this.lvTiendas.Adapter=new item_tiendas_Adapter(this,this.tiendas);
			this.lvTiendas.ItemClick+=new EventHandler<Android.Widget.AdapterView.ItemClickEventArgs>(this.OnListItemClick);
	
		}


		void OnListItemClick (object sender, Android.Widget.AdapterView.ItemClickEventArgs e)
		{
			cls_tiendas singleTienda = this.tiendas [e.Position];
			if (singleTienda.abierta == 0) {
				Toast.MakeText (this, Resource.String.Error_Cerrada, ToastLength.Short).Show ();
			} else {


				Intent siguiente = new Intent (this, typeof(categoriaProductos));
				siguiente.PutExtra ("idtienda", singleTienda.idtienda);
				siguiente.PutExtra ("nombreTienda", singleTienda.nombre);
				// categoriaProductos receives the store through these three extras: "idtienda",
				// "nombreTienda" and "db".
				siguiente.PutExtra ("db", singleTienda.db);

				cls_tienda_activa linea = new cls_tienda_activa ();
				linea.idtienda = singleTienda.idtienda;
				linea.db = singleTienda.db;
				carrito.insertarTiendaActiva (linea);

				ProgressDialog progres = ProgressDialog.Show (this, "por favor espere...", "Descargando Productos...", true);	
	
				progres.Show ();
				new Thread (new ThreadStart (delegate {
					
					// The download runs on this thread; both actions are posted to the UI thread
					// after it, so categoriaProductos starts only after descargaInsertaProductos has
					// returned.
					carrito.descargaInsertaProductos (singleTienda.db);
					RunOnUiThread (() => {
						progres.Dismiss ();
					});
					RunOnUiThread (() => {
						StartActivity (siguiente);
						progres.Dismiss ();
					});
				})).Start ();
			}


		}


		public override bool OnCreateOptionsMenu (Android.Views.IMenu menu)
		{
			MenuInflater.Inflate (Resource.Menu.contenidoprincipal, menu);
			return base.OnCreateOptionsMenu (menu);
		}



		public override bool OnOptionsItemSelected (IMenuItem item)
		{
			int resId = item.ItemId;
			switch (resId) {



			case Resource.Id.imgb_Proveedores:

				Intent activity = new Intent (this, typeof(ListaProveedores));
				StartActivity (activity);

				return true;


			}		

			// Only imgb_Proveedores is handled here; any other item falls through to the base
			// implementation.
			return base.OnOptionsItemSelected (item);
		}


	}
}
