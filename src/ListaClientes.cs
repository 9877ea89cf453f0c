/*
 * Shows a searchable list of clients and sends the current cart as an order for the client the
 * user taps. OnResume loads the client rows into a filterable adapter, and the action-bar
 * SearchView filters it by reading the _adapter field at event time. OnCreate starts a GPS lookup
 * that is not awaited and that fills latitud and longitud, which are read later when an order is
 * posted. The confirmation dialog runs the HTTP POST on a background thread and handles the reply
 * on the UI thread. It clears the cart and opens the confirmation screen only when the server
 * answers 1.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Content.PM;
using Android.Content;
using Android.Views;
using Android.Net;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Support.V7.App;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Support.V4.App;
using RestSharp;
using Newtonsoft.Json;
using System.Threading;
using Java.Lang;
using solnoTra;
using Plugin.Geolocator; //PLUGIN PARA OBTENER COORDENADAS


namespace solnoTra
{
    [Activity(Label = "ListaClientes", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListaClientes : AppCompatActivity 
    {
        private ListView lvClientes;
        /// <summary>
        /// Client rows, reloaded on every OnResume; the adapter is built from this list.
        /// </summary>
        private List<cls_clientes> tabla;
        private Android.Support.V7.Widget.SearchView _searchView;
        private item_clientes_proveedor _adapter;
        /// <summary>
        /// Order total as received in the launching intent; it is null when the extra is absent,
        /// and it is posted unchanged as the valorTotal parameter.
        /// </summary>
        private string valorTotal;
        private Button getCoordenadas;
        /// <summary>
        /// Used by the send handler for the cart contents, server address, active vendor and
        /// supplier; OnResume loads clients through a separate md_carrito instance.
        /// </summary>
        private md_carrito carrito = new md_carrito();
        /// <summary>
        /// Both coordinates start empty and stay empty until getCoord stores a position, so an
        /// order sent before then, or with location disabled, carries empty strings.
        /// </summary>
        private string longitud = "";
        private string latitud = "";
        private readonly string logTag = "SolnoTra GPS";

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.lista_clientes);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.app_name);
            SupportActionBar.Subtitle = GetString(Resource.String.title_selectCliente);
            SupportActionBar.SetIcon(Resource.Drawable.icon);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            valorTotal = this.Intent.GetStringExtra("valorTotal"); //SE RECIBE EL VALOR TOTAL DE LA VENTA ACTUAL

            // Not awaited: getCoord returns at its first pending await, and OnCreate finishes
            // while the position is still being resolved.
            getCoord();
            
        }

        /// <summary>
        /// Any exception from the plugin is caught and ignored, leaving the coordinates as they
        /// were: empty strings unless an earlier lookup succeeded.
        /// </summary>
        public async void getCoord()
        {
            try
            {
                var locator = CrossGeolocator.Current;
                // Desired accuracy is given in meters.
                locator.DesiredAccuracy = 50; //PRECISION DE LA UBICACIÓN

                //UBICACIÓN DE USUARIO
                if (locator.IsGeolocationEnabled)
                {

                    // Passes no timeout, no cancellation token and no request for heading.
                    var position = await locator.GetPositionAsync(null, null, false);
                    System.Console.WriteLine(position.Latitude.ToString());
                    System.Console.WriteLine(position.Longitude.ToString());

                    // ToString uses the device culture, so the decimal separator sent to the
                    // server follows the device locale; for example, many Spanish locales give a
                    // comma.
                    latitud = position.Latitude.ToString();
                    longitud = position.Longitude.ToString();

                }
                else
                {
                    latitud = "";
                    longitud = "";
                }
            }
            catch (System.Exception)
            {

            }
        }


        /// <summary>
        /// The handlers attached here read _adapter only when they fire, so they act on whichever
        /// adapter OnResume installed last.
        /// </summary>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Inflate the menu; this adds items to the action bar if it is present.
            MenuInflater.Inflate(Resource.Menu.main_menu, menu);

            var searchItem = menu.FindItem(Resource.Id.action_search);

            var searchView = MenuItemCompat.GetActionView(searchItem);
            // The action view comes back as a Java object, so JavaCast, not a C# cast, is needed
            // to reach the support SearchView.
            _searchView = searchView.JavaCast<Android.Support.V7.Widget.SearchView>();


            // Filters on every text change, so the list is already narrowed before any submit.
            _searchView.QueryTextChange += (s, e) =>
            {
                _adapter.Filter.InvokeFilter(e.NewText);
                
            };

            // Submitting only shows a toast, and Handled = true reports the submit as consumed, so
            // the SearchView does nothing further with it.
            _searchView.QueryTextSubmit += (s, e) =>
            {
                Toast.MakeText(this, "Resultado de la búsqueda : " + e.Query, ToastLength.Short).Show();
                e.Handled = true;
            };

                        // Need this to use the InvokeFilter
            MenuItemCompat.SetOnActionExpandListener(searchItem, new SearchViewExpandListener(this));
            
            return true;
           
        }

        /// <summary>
        /// Reads the activity's adapter when the search collapses, so a new adapter from a later
        /// OnResume is the one cleared.
        /// </summary>
        class SearchViewExpandListener : Java.Lang.Object, MenuItemCompat.IOnActionExpandListener
        {
            readonly ListaClientes _activity;
            public SearchViewExpandListener(ListaClientes activity)
            {
                _activity = activity;
            }

            public bool OnMenuItemActionCollapse(IMenuItem item)
            {
                // Clear the search (or you'll get ghost results)
                _activity._adapter.Filter.InvokeFilter("");
                return true;
            }

            public bool OnMenuItemActionExpand(IMenuItem item)
            {
                return true;
            }
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            // Home is the up arrow enabled in OnCreate; pressing it simply finishes this activity.
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Opens a dialog with the tapped client's nit in an editable field and the contact name.
        /// Enviar posts the order, and Cancelar only disposes the builder.
        /// </summary>
        void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {


            //OBTENER REGISTRO SELECCIONADO USANDO LA INFORMACION ADAPTER
            var t = _adapter[e.Position];


            string nit = t.nit; 


            View vista = this.LayoutInflater.Inflate(Resource.Layout.buscarPedido, null);

            var b = new Android.App.AlertDialog.Builder(this);
            b.SetView(vista);
            b.SetTitle(GetString(Resource.String.dialogSeleccionado));

            var txtCC = vista.FindViewById<EditText>(Resource.Id.txtCC);
            // The field stays editable: the request and the recorded sale use whatever is in txtCC
            // when Enviar is pressed, while the sale's client name still comes from the tapped
            // row.
            txtCC.Text = nit;
            vista.FindViewById<TextView>(Resource.Id.txtNombres).Text = t.contacto;

            b.SetPositiveButton("Enviar", delegate
            {

                ProgressDialog progressDialog;

                // ProgressDialog.Show already displays the dialog. It is dismissed on the
                // no-network path, on the connection-error path and by the final RunOnUiThread
                // after a server reply.
                progressDialog = ProgressDialog.Show(this, "por favor espere...", "Enviando el pedido...", true);

                progressDialog.Show();

                // Only checks that some network is connected; an unreachable server shows up later
                // as an empty body or a non-200 status.
                if (compruebaRed())
                {
                    var txtNota = vista.FindViewById<EditText>(Resource.Id.txtNota);

                    //SE CONVIERTE EN JSON LA LISTA DE PRODUCTOS
                    List<cls_productos_proveedor> lista = carrito.getListaCarritoP();
                    // Serialized on the UI thread before the worker starts, so the worker posts a
                    // fixed string snapshot of the cart.
                    var json = JsonConvert.SerializeObject(lista, Formatting.Indented);


                    // The request runs on this thread; its answer is handled back on the UI thread.
                    new System.Threading.Thread(new ThreadStart(delegate
                    {
                            //PETICION POST PARA ENVIAR INFORMACION HASTA EL SERVIDOR.
                            RestClient ClienteBD = new RestClient(carrito.geIpServidor());
                            // The endpoint is pedidos.php under the supplier URL path from the
                            // cart, resolved against the base address given to RestClient.
                            var request = new RestRequest(carrito.getUrlServidorP() + "/pedidos.php", Method.POST, DataFormat.Xml);
                            cls_vendedor usuario = carrito.getVendedor();
                            cls_proveedores proveedor = carrito.getProveedorActivo();

                            request.AddParameter("valorTotal", valorTotal);
                            request.AddParameter("nit", txtCC.Text);
                            request.AddParameter("nota", txtNota.Text);
                            request.AddParameter("cedula", usuario.cedula);
                            // A null active supplier or vendor throws here, on the worker thread.
                            request.AddParameter("db",proveedor.db);
                            request.AddParameter("longitud", longitud);
                            request.AddParameter("latitud", latitud);

                            // The whole cart goes as a single parameter holding the indented JSON
                            // array of cls_productos_proveedor objects.
                            request.AddParameter("Objson", json);
                            request.RequestFormat = RestSharp.DataFormat.Json;

                            // RestSharp's Execute reports transport failures in the response
                            // instead of throwing, so a failed call arrives with empty Content and
                            // a status other than OK.
                            var response = ClienteBD.Execute(request);

                        RunOnUiThread(() =>
                        {
                            int a;
                            // Any body that is not a plain integer maps to -1 and so to the
                            // default message; for example "1" gives 1 and "OK" gives -1.
                            if (!int.TryParse(response.Content, out a))
                            {
                                a = -1;
                            }

                            Android.App.AlertDialog.Builder alerta = new Android.App.AlertDialog.Builder(this);

                            // Both conditions must hold. A 200 reply with a blank body, or any
                            // non-200 reply even with a numeric body, is treated as a connection
                            // problem.
                            if (!string.IsNullOrWhiteSpace(response.Content) && response.StatusCode == System.Net.HttpStatusCode.OK) 
                            {
                                switch (a)
                                {
                                    
                                    // 1 is the only success code: it records the sale, empties the
                                    // cart and replaces this screen with the confirmation screen.
                                    case 1 :

                                        cls_ventas venta = new cls_ventas();
                                        venta.nit = txtCC.Text;
                                        venta.cliente = t.nombre;
                                        // The sale total comes from the cart, not from the
                                        // valorTotal string that was posted.
                                        venta.total = carrito.getValorCompraP();
                                        // "d" is the short date pattern of the current culture, so
                                        // the stored text varies with the device locale.
                                        venta.fecha =  System.DateTime.Now.ToString("d");
                                        venta.estado = 1; //LA VENTA ES 1 YA QUE SE ENVIO Y SE ENCUENTRA BLOQUEADA
                                        carrito.setVenta(venta);

                                        //SE LIMPIA EL CARRITO DEL CLIENTE
                                        carrito.todoLimpioP();

                                        //SE PASA A PAGINA PRINCIPAL
                                        Intent linkPedidoOk = new Intent(this.ApplicationContext, typeof(pedidoOkProveedor));
                                        // Both values are read after setVenta and the cart
                                        // clearing, so they are taken once this sale has been
                                        // recorded.
                                        linkPedidoOk.PutExtra("contador", carrito.countVentas()); //SE CARGAN LAS VENTAS ACUMULADAS
                                        linkPedidoOk.PutExtra("total", carrito.getGranTotal().ToString()); //SE CARGAN EL GRAN TOTAL DE TOD9AS LAS VENTAS

                                        b.Dispose();

                                        progressDialog.Dismiss(); //SE OCULTA EL CIRCULITO

                                        linkPedidoOk.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask); //LIMPIA LAS PAGINA ANTERIORES EN ORDEN A CEROS PARA QUE SOLO QUEDE LA NUEVA ACTIVIDAD
                                        StartActivity(linkPedidoOk);
                                        // Finish removes this screen after the confirmation
                                        // activity is started; the progress dialog was dismissed
                                        // just above.
                                        Finish();
                                        break;
                                    // Codes 0, 10 and 11 each show their own error dialog; the
                                    // final RunOnUiThread closes the progress dialog.
                                    case 0:

                                        alerta.SetTitle("Error");
                                        alerta.SetMessage("Error: No se puede enviar el pedido, Selecciona o Digite un Cliente!");

                                        alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                                        {
                                            return;
                                        });

                                        alerta.Show();
                                        break;
                                    case 10:

                                        alerta.SetTitle("Error");
                                        alerta.SetMessage("Error: No se puede enviar el pedido, La cabecera del pedido esta errada!");

                                        alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                                        {
                                            return;
                                        });

                                        alerta.Show();
                                        break;
                                    case 11:
                                        alerta.SetTitle("Error");
                                        alerta.SetMessage("Error: No se puede enviar el pedido, Los detalles del pedido estan errados!");

                                        alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                                        {
                                            return;
                                        });

                                        alerta.Show();
                                        break;
                                   
                                    // Covers -1 from a non-numeric body and any other code the
                                    // server returns.
                                    default:

                                        alerta.SetTitle("Error");
                                        alerta.SetMessage("Error: No se puede enviar el pedido, Contacte al Administrador, Cel:3000000000!");

                                        alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                                        {
                                            return;
                                        });

                                        alerta.Show();
                                        break;
                                }

                            }
                            else {

                                progressDialog.Dismiss(); //SE OCULTA EL CIRCULITO

                                alerta.SetTitle("Error");
                                alerta.SetMessage("Se presentó un problema de conexión con el servidor, por favor cierre la App, verifique que cuenta con Internet y abra de nuevo la App SolnoTra.");

                                alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                                {
                                    return;
                                });

                                alerta.Show();

                            }
                        });

                        // Queued after the reply handler above, so it runs once that handler
                        // finishes and closes the progress dialog on every reply path, including
                        // the error dialogs that left it open.
                        RunOnUiThread(() =>
                        {
                            progressDialog.Dismiss();
                        });
                        

                        
                        

                    })).Start();

                }
                else
                {
                    // No network: nothing is sent and the cart stays as it was.
                    progressDialog.Dismiss(); //SE OCULTA EL CIRCULITO

                    Android.App.AlertDialog.Builder alerta = new Android.App.AlertDialog.Builder(this);
                    alerta.SetTitle("Error");
                    alerta.SetMessage(GetString(Resource.String.noRed));

                    alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                    {
                        return;
                    });

                    alerta.Show();
                }

            });
            // Cancel only disposes the builder; the dialog itself closes through the standard
            // button handling.
            b.SetNegativeButton("Cancelar", delegate
            {

                b.Dispose();


            });
            b.Show();
        }

        /// <summary>
        /// Returns true only when an active network exists and reports itself connected; a null
        /// active network gives false.
        /// </summary>
        public bool compruebaRed()
        {
            bool internetDisponible = false;

            ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(ConnectivityService);
            NetworkInfo activeConnection = connectivityManager.ActiveNetworkInfo;

            //VALIDACION DE CONXION A INTERNET
            if ((activeConnection != null) && activeConnection.IsConnected)
            {
                internetDisponible = true;
            }

            return internetDisponible;
        }

        /// <summary>
        /// Runs on first show and on every return to this screen, so the client list and the
        /// adapter are rebuilt each time.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            //SE CARGAN LOS CLIENTES QUE SON ALMACENADOS EN LA BASE DE DATOS DEL PROVEEDOR DEL USUARIO.
            md_carrito carritoClientes = new md_carrito();
            tabla = carritoClientes.getAllClientesProveedor(); //LLAMANOS LOS DATOS DE LA TABLA CLIENTES ORDENADAMENTE, CONFORME A LO 
            //QUE VAMOS A MOSTRAR EN PANTALLA


            _adapter = new item_clientes_proveedor(this, tabla); //Usar el adapter para la lista de clientes

            lvClientes = FindViewById<ListView>(Resource.Id.MyView);
            lvClientes.Adapter = _adapter;

            // Removing the handler before adding it keeps exactly one attached. Without this,
            // after two returns to this screen a single tap would open three dialogs.
            lvClientes.ItemClick -= OnListItemClick;
            lvClientes.ItemClick += OnListItemClick; //Agregamos el evento al apretar los items
        }

    }
}
