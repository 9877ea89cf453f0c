/*
 * Builds the content of one tab of a store browser from the position stored in the fragment's
 * arguments: tab 0 shows a map with one marker per store, tabs 1 to 6 each show a list of one kind
 * of store, and any other position shows the plain menu layout. Each list and the map get their
 * stores from a fresh md_carrito. Tapping an open store records it as the active store, loads its
 * categories, downloads its products on a worker thread and then opens categoriaProductos with the
 * store's id, table, name, database and banner. Create the fragment through NewInstance, because
 * OnCreate reads the position back from Arguments.
 */
using Android.App;
using System;
using System.Collections.Generic;

using Android.OS;

using Android.Support.V4.View;
using Android.Support.V7.Widget;
using Android.Support.V4.App;
using Android.Support.V7.App;


using Android.Gms.Maps;
using Android.Gms.Maps.Model;
using Android.Support.V4.View;
using Android.Views;
using Newtonsoft.Json;
using Android.Widget;
using Plugin.Geolocator;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Widget;
using Android.Net;

using Android.Content;
using Java.Lang;
using Newtonsoft.Json.Linq;


namespace solnoTra
{
	public class SuperAwesomeCardFragment : Android.Support.V4.App.Fragment
	{
		/// <summary>
		/// Tab index, 0 to 6 for the known tabs; set in OnCreate and switched on in OnCreateView.
		/// </summary>
		private int position;
		/// <summary>
		/// Per instance, so a new fragment instance starts at null and sets up markers and the
		/// click handler again, even if the map object is the same one.
		/// </summary>
		private GoogleMap mMap;
		/// <summary>
		/// Static, so the inflated map layout outlives any one fragment instance and is reused by
		/// the next instance that shows tab 0.
		/// </summary>
		static View view;

		public static SuperAwesomeCardFragment NewInstance(int position)
		{
			var f = new SuperAwesomeCardFragment();

			var b = new Bundle();

			// The "position" key is what OnCreate reads back; the arguments bundle is kept when
			// the fragment is recreated, unlike a constructor argument.
			b.PutInt("position", position);

			f.Arguments = b;
			return f;
		}

		public override void OnCreate(Bundle savedInstanceState)
		{
			base.OnCreate(savedInstanceState);
			position = this.Arguments.GetInt("position");
		}

		 
		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			md_carrito carrito;
			// Inflated for every position but returned only by the default branch; each tab
			// inflates its own layout.
			var rootView = inflater.Inflate(Resource.Layout.menu_compra_productos, container, false);

			switch (position)
			{
				

				case 0:
					
				// A view kept from an earlier instance may still be attached to its old container.
				// It is detached first, because a view can have only one parent when it is
				// returned again.
				if (view != null)
				{
					var parent = (ViewGroup) view.Parent;
					if (parent != null)
						parent.RemoveView (view);
				}
				try {
					// If inflation throws InflateException, view keeps the earlier layout that was
					// detached above, and that layout is returned.
					view = inflater.Inflate (Resource.Layout.tiendas_mapa, container, false);
				} catch (Android.Views.InflateException e) {
					/* map is already there, just return view as it is */
				}

				var latLng = new LatLng(11.0041072, -74.80698129999996);
				// The builder collects target, zoom 13 and tilt 90, and Build turns them into one
				// CameraPosition that MoveCamera applies in a single step.
				var cameraPosition = new CameraPosition.Builder();

				cameraPosition.Target(latLng);
				cameraPosition.Zoom(13);
				cameraPosition.Tilt(90);

				var camUpd3 = CameraUpdateFactory.NewCameraPosition(cameraPosition.Build());

				
				// The map fragment belongs to the layout's platform fragment manager, not the
				// support one. The map is null until it is ready, and in that case markers and the
				// click handler are skipped; a map already set up here keeps its markers and handler
				// when this view is made again.
				GoogleMap mapaAnterior = mMap;
				mMap = ((MapFragment)this.Activity.FragmentManager.FindFragmentById(Resource.Id.map)).Map;

				if(null!=mMap && mMap!=mapaAnterior)
				{
					mMap.MapType = GoogleMap.MapTypeNormal;

					mMap.UiSettings.ZoomControlsEnabled = true;

                        mMap.UiSettings.CompassEnabled = true;

					mMap.MoveCamera(camUpd3);

					carrito = new md_carrito();
					// getListaNegocios supplies the stores for the map; a store whose latitude or
					// longitude prints as empty text gets no marker.
					var listaTiendas = carrito.getListaNegocios();
					foreach (var tienda in listaTiendas)
					{
						// Every marker uses the same launcher icon.
						BitmapDescriptor icono = BitmapDescriptorFactory.FromResource(Resource.Drawable.ic_launcher);
                        if(tienda.latitud.ToString() != "" && tienda.longitud.ToString() != "")
						{
                            var marker = new MarkerOptions();
                            // Coordinates pass through text and double.Parse, which reads them
                            // with the current culture's number format.
                            marker.SetPosition(new LatLng(double.Parse(tienda.latitud.ToString()), double.Parse(tienda.longitud.ToString())));
                            // The title is the store name. The info-window click uses it as the
                            // key to find the store again through getTiendaXnombre.
                            marker.SetTitle(tienda.nombre);
                            marker.InvokeIcon(icono);
                            marker.SetSnippet(tienda.direccion);
                            mMap.AddMarker(marker);


						}

						
					}

					// CustomMarkerPopupAdapter draws the info window with this inflater; the
					// snippet set above carries the address.
					mMap.SetInfoWindowAdapter(new CustomMarkerPopupAdapter(inflater));
													
					mMap.InfoWindowClick += delegate (object sender, GoogleMap.InfoWindowClickEventArgs e) {
						carrito = new md_carrito();
						// The store is looked up again by marker title, because the marker keeps
						// only name, address and position.
						cls_tiendas tmp = carrito.getTiendaXnombre(e.Marker.Title);

						// abierta 0 means closed: a toast is shown and nothing is recorded or
						// opened. Any other value continues.
						if (tmp.abierta == 0)
						{
							Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                         ToastLength.Short).Show();
							return;
						}


						Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
						categorias.PutExtra("idtienda", tmp.idtienda);
						categorias.PutExtra("tabla", tmp.tabla);
						categorias.PutExtra("nombreTienda", tmp.nombre);
						categorias.PutExtra("db", tmp.db);
                        categorias.PutExtra("banner", tmp.banner);

                        // The active store's id and database are recorded through carrito before
                        // its categories and products load.
                        cls_tienda_activa id = new cls_tienda_activa();
                        id.idtienda = tmp.idtienda;
                        id.db = tmp.db;

                       carrito.insertarTiendaActiva(id);

						// An indeterminate dialog (last argument true) covers both the category
						// load and the product download, and it closes only after the download.
						var dialog = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                         GetString(Resource.String.Just_a_moment), true);
						dialog.Show();

						// The tapped store's categories load as in the list tab of its type.
						if (tmp.idtiposnegocio == 1)
							System.Console.WriteLine("Categorias : " + carrito.insertarCategorias());
						else
							carrito.getCategoriasNew(tmp.db);

						// The download runs on a worker thread to keep the UI responsive. The
						// categories screen starts and the dialog closes back on the UI thread,
						// only after descargaInsertaProductos returns, unless the screen was left
						// meanwhile.
						new System.Threading.Thread(() => {
							// This runs off the UI thread, on the carrito created in this click.
							carrito.descargaInsertaProductos(tmp.db);

							Activity?.RunOnUiThread(() => {
								StartActivity(categorias);
								dialog.Dismiss();
							});
						}).Start();


					};

				}

				ViewCompat.SetElevation(rootView, 50);
				// Returns the static map view, not rootView, so the same layout comes back each
				// time tab 0 is rebuilt.
				return view;
				
					
					
				
				case 1:
					var v1 = inflater.Inflate(Resource.Layout.menu_compra_productos_drogueria, container, false);
	

					// Tab 1 shows the result of getListatienda without an empty check, so no
					// stores gives an empty list rather than the no_hay_tiendas layout that tabs 2
					// to 6 use.
					carrito = new md_carrito();
					var listaTiendas1 = carrito.getListatienda();
					var listCargarTiendas = v1.FindViewById<ListView>(Resource.Id.homeCardListDroguerias);
					listCargarTiendas.Adapter = new item_tiendas_Adapter(Activity, listaTiendas1);
					listCargarTiendas.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
					{
                        // e.Position indexes the same list the adapter shows, so row N opens store
                        // N.
                        cls_tiendas tmp = listaTiendas1[e.Position];

                        // Closed stores stop here with a toast, as on the map.
                        if (tmp.abierta == 0)
                        {
                            Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                         ToastLength.Short).Show();
                            return;
                        }


						 Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                        categorias.PutExtra("idtienda", tmp.idtienda);
                        categorias.PutExtra("tabla", tmp.tabla);
                        categorias.PutExtra("nombreTienda", tmp.nombre);
                        categorias.PutExtra("db", tmp.db);
                        categorias.PutExtra("banner", tmp.banner);

                        cls_tienda_activa id = new cls_tienda_activa();
                        id.idtienda = tmp.idtienda;
                        id.db = tmp.db;

                       carrito.insertarTiendaActiva(id);

						var dialog1 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                         GetString(Resource.String.Just_a_moment), true);
						dialog1.Show();

						// Categories load through insertarCategorias, as the map does for stores
						// of type 1; tabs 2 to 6 call getCategoriasNew with the store's database.
						System.Console.WriteLine("Categorias : " + carrito.insertarCategorias());

                        // The same hand-off as the map tab: the download runs on a worker thread,
                        // then categorias opens and the dialog closes on the UI thread if the
                        // fragment still has an activity.
                        new System.Threading.Thread(() => {
                            carrito.descargaInsertaProductos(tmp.db);

                            Activity?.RunOnUiThread(() => {
                                StartActivity(categorias);
                                dialog1.Dismiss();
                            });
                        }).Start();


					};


					ViewCompat.SetElevation(rootView, 50);
					return v1;
				case 2:
					var v2 = inflater.Inflate(Resource.Layout.menu_compra_productos_restaurantes, container, false);
					
					carrito = new md_carrito();


					var listaTiendas2 = carrito.getListaRestaurantes();
					List<cls_tiendas> itemsListaTiendas2 = carrito.getListaRestaurantes();

					// With no restaurants, the whole layout is replaced by no_hay_tiendas and no
					// click handler is attached.
					if(itemsListaTiendas2.Count>0){
						var listTiendas2 = v2.FindViewById<ListView>(Resource.Id.homeCardListMisc);

						listTiendas2.Adapter = new item_tiendas_Adapter(Activity, itemsListaTiendas2);

						listTiendas2.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
						{
                            cls_tiendas tmp = listaTiendas2[e.Position];

                            if (tmp.abierta == 0)
                            {
								Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                             ToastLength.Short).Show();
                                return;
                            }

							Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                            categorias.PutExtra("idtienda", tmp.idtienda);
                            categorias.PutExtra("tabla", tmp.tabla);
                            categorias.PutExtra("nombreTienda", tmp.nombre);
                            categorias.PutExtra("db", tmp.db);
                            categorias.PutExtra("banner", tmp.banner);

                            cls_tienda_activa id = new cls_tienda_activa();
                            id.idtienda = tmp.idtienda;
                            id.db = tmp.db;

                           carrito.insertarTiendaActiva(id);

							var dialog2 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                             GetString(Resource.String.Just_a_moment), true);
							// Categories for the store's database load here on the UI thread,
							// before the worker thread starts the product download.
							carrito.getCategoriasNew(tmp.db);
							dialog2.Show();

							new System.Threading.Thread(() => {
								carrito.descargaInsertaProductos(tmp.db);

								Activity?.RunOnUiThread(() => {
									StartActivity(categorias);
									dialog2.Dismiss();
								});
							}).Start();


						};
					}else{
						// Replaces v2, so the list layout inflated above is dropped.
						v2 = inflater.Inflate(Resource.Layout.no_hay_tiendas, container, false);
						
					}

					ViewCompat.SetElevation(rootView, 50);
					return v2;
				case 3:
					var v3 = inflater.Inflate(Resource.Layout.menu_compra_productos_ferreterias, container, false);
					carrito = new md_carrito();

					// Stores from getListaFerreterias follow the restaurant tab's flow: an empty
					// list shows no_hay_tiendas, otherwise each row opens its store.
					var listaTiendas3 = carrito.getListaFerreterias();

					if(listaTiendas3.Count>0){
						var listCargarTiendas1 = v3.FindViewById<ListView>(Resource.Id.homeCardListFerreterias);

						listCargarTiendas1.Adapter = new item_tiendas_Adapter(Activity, listaTiendas3);

						listCargarTiendas1.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
						{
                            cls_tiendas tmp = listaTiendas3[e.Position];

                            if (tmp.abierta == 0)
                            {
                                Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                             ToastLength.Short).Show();
                                return;
                            }

							Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                            categorias.PutExtra("idtienda", tmp.idtienda);
                            categorias.PutExtra("tabla", tmp.tabla);
                            categorias.PutExtra("nombreTienda", tmp.nombre);
                            categorias.PutExtra("db", tmp.db);
                            categorias.PutExtra("banner", tmp.banner);

                            cls_tienda_activa id = new cls_tienda_activa();
                            id.idtienda = tmp.idtienda;
                            id.db = tmp.db;

                           carrito.insertarTiendaActiva(id);

							var dialog3 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                             GetString(Resource.String.Just_a_moment), true);
							carrito.getCategoriasNew(tmp.db);
							dialog3.Show();

							new System.Threading.Thread(() => {
								carrito.descargaInsertaProductos(tmp.db);

								Activity?.RunOnUiThread(() => {
									StartActivity(categorias);
									dialog3.Dismiss();
								});
							}).Start();


						};
					}else{
						v3 = inflater.Inflate(Resource.Layout.no_hay_tiendas, container, false);

					}



					ViewCompat.SetElevation(rootView, 50);
					return v3;
				case 4:
					var v10 = inflater.Inflate(Resource.Layout.menu_compra_productos_farmacias, container, false);
					carrito = new md_carrito();
					// Tab 4 is filled by getListaDroguerias, while tab 1 uses getListatienda; each
					// binds to homeCardListDroguerias inside its own layout.
					var listaTiendas4 = carrito.getListaDroguerias();

					if(listaTiendas4.Count>0){

						var listCargarTiendas10 = v10.FindViewById<ListView>(Resource.Id.homeCardListDroguerias);

						listCargarTiendas10.Adapter = new item_tiendas_Adapter(Activity, listaTiendas4);

						listCargarTiendas10.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
						{
                            cls_tiendas tmp = listaTiendas4[e.Position];

                            if (tmp.abierta == 0)
                            {
                                Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                             ToastLength.Short).Show();
                                return;
                            }

							Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                            categorias.PutExtra("idtienda", tmp.idtienda);
                            categorias.PutExtra("tabla", tmp.tabla);
                            categorias.PutExtra("nombreTienda", tmp.nombre);
                            categorias.PutExtra("db", tmp.db);
                            categorias.PutExtra("banner", tmp.banner);

                            cls_tienda_activa id = new cls_tienda_activa();
                            id.idtienda = tmp.idtienda;
                            id.db = tmp.db;

                           carrito.insertarTiendaActiva(id);

							var dialog4 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                             GetString(Resource.String.Just_a_moment), true);
							carrito.getCategoriasNew(tmp.db);
							dialog4.Show();

							new System.Threading.Thread(() => {
								carrito.descargaInsertaProductos(tmp.db);

								Activity?.RunOnUiThread(() => {
									StartActivity(categorias);
									dialog4.Dismiss();
								});
							}).Start();


						};
					}else{
						v10 = inflater.Inflate(Resource.Layout.no_hay_tiendas, container, false);

					}

					ViewCompat.SetElevation(rootView, 50);
					return v10;
				case 5:
					var v11 = inflater.Inflate(Resource.Layout.menu_compra_productos_miscelanea, container, false);
					carrito = new md_carrito();
					// getListaMiscelaneas fills tab 5 through homeCardListMisc, the same list id
					// the restaurant layout uses.
					var listaTiendas5 = carrito.getListaMiscelaneas();

					if(listaTiendas5.Count>0){

						var listCargarTiendas11 = v11.FindViewById<ListView>(Resource.Id.homeCardListMisc);

						listCargarTiendas11.Adapter = new item_tiendas_Adapter(Activity, listaTiendas5);

						listCargarTiendas11.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
						{
                            cls_tiendas tmp = listaTiendas5[e.Position];

                            if (tmp.abierta == 0)
                            {
								Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                             ToastLength.Short).Show();
                                return;
                            }

							Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                            categorias.PutExtra("idtienda", tmp.idtienda);
                            categorias.PutExtra("tabla", tmp.tabla);
                            categorias.PutExtra("nombreTienda", tmp.nombre);
                            categorias.PutExtra("db", tmp.db);
                            categorias.PutExtra("banner", tmp.banner);

                            cls_tienda_activa id = new cls_tienda_activa();
                            id.idtienda = tmp.idtienda;
                            id.db = tmp.db;

                           carrito.insertarTiendaActiva(id);

							var dialog5 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                             GetString(Resource.String.Just_a_moment), true);

							carrito.getCategoriasNew(tmp.db);
							dialog5.Show();

								new System.Threading.Thread(() => {
                                    carrito.descargaInsertaProductos(tmp.db);

									Activity?.RunOnUiThread(() => {
										StartActivity(categorias);
										dialog5.Dismiss();
									});
								}).Start();

						};
					}else{
						v11 = inflater.Inflate(Resource.Layout.no_hay_tiendas, container, false);

					}

					ViewCompat.SetElevation(rootView, 50);
					return v11;
				case 6:
					var v12 = inflater.Inflate(Resource.Layout.menu_compra_productos_licorerias, container, false);

					carrito = new md_carrito();
					// The list is checked for Count below; an empty result shows no_hay_tiendas.
					List<cls_tiendas> listaTiendas6 = carrito.getListaLicorerias();

					if(listaTiendas6.Count>0){
						var listCargarTiendas12 = v12.FindViewById<ListView>(Resource.Id.homeCardListLicores);

						listCargarTiendas12.Adapter = new item_tiendas_Adapter(Activity, listaTiendas6);

						listCargarTiendas12.ItemClick += delegate (object sender, AdapterView.ItemClickEventArgs e)
						{
                            // The row position maps straight onto listaTiendas6, the list the
                            // adapter was given.
                            cls_tiendas tmp = listaTiendas6[e.Position];

                            if (tmp.abierta == 0)
                            {
                                Toast.MakeText(Activity, Resource.String.tienda_cerrada,
                                             ToastLength.Short).Show();
                                return;
                            }

							Intent categorias = new Intent(this.Activity, typeof(categoriaProductos));
                                                categorias.PutExtra("idtienda", tmp.idtienda);
                            categorias.PutExtra("tabla", tmp.tabla);
                            categorias.PutExtra("nombreTienda", tmp.nombre);
                            categorias.PutExtra("db", tmp.db);
                            categorias.PutExtra("banner", tmp.banner);

                            cls_tienda_activa id = new cls_tienda_activa();
                            id.idtienda = tmp.idtienda;
                            id.db = tmp.db;

                           carrito.insertarTiendaActiva(id);

							var dialog6 = ProgressDialog.Show(Activity, GetString(Resource.String.Please_wait),
                                             GetString(Resource.String.Just_a_moment), true);
							carrito.getCategoriasNew(tmp.db);
							dialog6.Show();

							new System.Threading.Thread(() => {
								carrito.descargaInsertaProductos(tmp.db);

								Activity?.RunOnUiThread(() => {
									StartActivity(categorias);
									dialog6.Dismiss();
								});
							}).Start();


						};
					}else{
						v12 = inflater.Inflate(Resource.Layout.no_hay_tiendas, container, false);

					}

					ViewCompat.SetElevation(rootView, 50);
					return v12;
				// Any position outside 0 to 6 shows the plain menu layout, with no list and no
				// handlers.
				default:
					return rootView;
			}
		}

		 
	}
}
