using Android.App;//para AppBar
using Android.OS;
using Android.Content.PM;
using Android.Widget;//librería para widgets
using Android.Text;
using System.Globalization;
using Android.Media;
using System;
using Android.Views;
using Android.Content;
using RestSharp;
using System.Threading;
using Newtonsoft.Json;
using Android.Support.V7.App;
using System.Linq;
using System.Collections.Generic;
using Android.Net;

namespace solnoTra
{
    /// <summary>
    /// Cart detail screen: it shows the cart and its total, clears it or saves it as a stored
    /// order, and sends it with a delivery profile, a note and an optional recorded audio file.
    /// </summary>
    [Activity(Label = "crt_detalles_carrito", ScreenOrientation = ScreenOrientation.Portrait)]
    public class detalles_carrito : AppCompatActivity
    {
        private ListView lvDetallesCarrito;
        private TextView txtValorTotal;
        Button btnComprar, btnBorrar, btnGuardar;
        md_carrito carrito;
        EditText txtDetallesPedido;
        MediaRecorder _recorder;
        MediaPlayer _player;
        ImageButton _start, _stop;
        Boolean archivo = false;
        Boolean grabando = false;
        System.Timers.Timer _timer;
        Int32 _countSeconds;
        String path;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            //carga el layout para la activity que va a mostrar el  Listado.
            SetContentView(Resource.Layout.viewDetallesCarrito);

            NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

            //inicializamos los botones del total
            btnComprar = FindViewById<Button>(Resource.Id.btnPay);
            btnBorrar = FindViewById<Button>(Resource.Id.btnBorrarCarrito);
            btnGuardar = FindViewById<Button>(Resource.Id.btnGuardarCarrito);

            /* Personalizamos la barra del titulo */
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            //Personalizamos el título que nos tiene la appbar
            SupportActionBar.Title = GetString(Resource.String.Items_Detalles_Carrito);
            SupportActionBar.SetIcon(Resource.Drawable.logosolnoTra);//esta funcionalidad solo aplica para activities sin tabs

            //habilitar la flecha para regresar
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);


            //Listado de productos desde la base de datos local (sqlite)
            //Inicializamos con el método para obtener el listado productos
            carrito = new md_carrito();
            //Recuperamos el valor total
            int total = carrito.getValorCompra();
            //le damos formato bonito.
            txtValorTotal = FindViewById<TextView>(Resource.Id.txtTotalCarrito);
            txtValorTotal.Text = total.ToString("C", nfi);

            //aquí vamos a configurar los detalles entre cliente y proveedor
            //por ejemplo, horarios, detalles del pedido...
            //El cliente podrá enviar texto, y la opción de enviar audios
            txtDetallesPedido = FindViewById<EditText>(Resource.Id.txtDetallesPedido);

            //Inicializamos con el método para obtener el listado de productos
            lvDetallesCarrito = FindViewById<ListView>(Resource.Id.lvDetallesCarrito);//viewCarrito
            // The detail adapter gets the total's TextView so it can update the total when
            // quantities change on this screen.
            lvDetallesCarrito.Adapter = new item_detalles_carrito_Adapter(this,
                    carrito.getListaCarrito(), txtValorTotal);
            
            // The file name is joined straight onto the folder path with no separator, so the file
            // sits next to the Personal folder rather than inside it.
            path = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + "test.mp3";

            //debemos de crear eventos para los botones, para cancelar compra y para proceder de una vez
            btnBorrar.Click += delegate
            {
                Android.App.AlertDialog.Builder builder = new Android.App.AlertDialog.Builder(this);
                builder.SetTitle(GetString(Resource.String.TituloV_BorrarCarrito));

                //el atributo text del control.
                builder.SetMessage(GetString(Resource.String.Texto_BorrarCarrito));

                //configurar opciones de los botones


                builder.SetPositiveButton(GetString(Resource.String.Confirmar), (s, e) => {
                    //lo que desea hacer

                    carrito.todoLimpio();
                    var intent = new Intent(this,
                                        typeof(categoriaProductos));
                    // NewTask with ClearTop makes the category screen the top of a new task, so
                    // back does not return to the emptied cart.
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                    StartActivity(intent);

                    Finish();//finaliza el Activity                    

                });

                builder.SetNegativeButton(GetString(Resource.String.no_confrirmar), (s, e) => { return; });

                //para mostrar el mensaje
                Dialog dialog = builder.Create();
                dialog.Show();

            };


            btnGuardar.Click += delegate
            {
                // Saving an empty cart only shows a message; otherwise any previously saved order
                // is deleted first, so only one saved order is ever kept.
                if (carrito.countProductos() > 0)
                {
                    carrito.limpiaPedidosGuardados();
                    List<cls_productos> lista = carrito.getListaCarrito();
                    List<cls_pedido_guardado> pedidos = new List<cls_pedido_guardado>();
                    // Each cart product is copied field by field into a saved-order record,
                    // quantity in the cart included.
                    foreach (cls_productos item in lista)
                    {
                        cls_pedido_guardado pedido = new cls_pedido_guardado();
                        pedido.idProducto = item.idProducto;
                        pedido.nombre = item.nombre;
                        pedido.marca = item.marca;
                        pedido.nombreCategoria = item.nombreCategoria;
                        pedido.nombreUnidad = item.nombreUnidad;
                        pedido.cantidad = item.cantidad;
                        pedido.idCategoria = item.idCategoria;
                        pedido.valor = item.valor;
                        pedido.descripcion = item.descripcion;
                        pedido.carrito = item.carrito;
                        pedidos.Add(pedido);
                    }
                    carrito.guardarPedido(pedidos);
                    Toast.MakeText(this, GetString(Resource.String.msgPedidoGuardado), ToastLength.Short).Show();
                }
                else
                {
                    Toast.MakeText(this, GetString(Resource.String.msgSinPedidos), ToastLength.Short).Show();
                }
                
            };
            
            btnComprar.Click += delegate
            {
                // Both layouts are inflated each time; the saved-profile view is shown when a
                // profile exists and the entry form when it does not.
                View perfilViejo = LayoutInflater.Inflate(Resource.Layout.perfil, null);
                View vista = LayoutInflater.Inflate(Resource.Layout.confirm_zip_dialog, null);



                var b = new Android.App.AlertDialog.Builder(this);
                Android.App.AlertDialog mostrado = null;
                // Only the first stored profile is used.
                cls_perfil viejo = carrito.getPerfil().FirstOrDefault();
                if (viejo != null)
                {
                    b.SetView(perfilViejo);
                    perfilViejo.FindViewById<TextView>(Resource.Id.vName).Text = viejo.responsable;
                    perfilViejo.FindViewById<TextView>(Resource.Id.vDir).Text = viejo.direccion;
                    perfilViejo.FindViewById<TextView>(Resource.Id.vReferencia).Text = viejo.masInfo;
                    perfilViejo.FindViewById<TextView>(Resource.Id.vTelefono).Text = viejo.telefono;
                    // Deleting the profile closes this dialog and clicks Comprar again, so the
                    // dialog reopens with the empty entry form.
                    perfilViejo.FindViewById<ImageButton>(Resource.Id.btnDelete).Click += (e, i) =>
                    {
                        carrito.eliminarPerfil();
                        b.Dispose();
                        mostrado.Dismiss();
                        btnComprar.CallOnClick();
                    };
                    //forma el mensaje a enviar.
                    _start = perfilViejo.FindViewById<ImageButton>(Resource.Id.btnAChatAzul);
                    _stop = perfilViejo.FindViewById<ImageButton>(Resource.Id.btnAChatRojo);
                    // Recording handlers attach to whichever layout is shown; both pairs of
                    // handlers do the same thing.
                    _start.Click += empezar;
                    _stop.Click += parar;
                }
                else
                {
                    b.SetView(vista);
                    //forma el mensaje a enviar.
                    _start = vista.FindViewById<ImageButton>(Resource.Id.btnAChatAzul);
                    _stop = vista.FindViewById<ImageButton>(Resource.Id.btnAChatRojo);
                    _start.Click += comenzar;
                    _stop.Click += parar2;
                }

                List<string> list = new List<string>();
                list.Add("Calle");
                list.Add("Carrerra");
                list.Add("Via");
                var adapter = new ArrayAdapter(this,
                    Android.Resource.Layout.SimpleSpinnerItem, list);
                adapter.SetDropDownViewResource(Android.Resource.Layout.SimpleSpinnerDropDownItem);

                // The spinner is filled even when the saved-profile view is shown, where the form
                // is not displayed.
                Spinner spinnerDir = vista.FindViewById<Spinner>(Resource.Id.spinner_direccion);
                spinnerDir.Adapter = adapter;


                b.SetTitle(GetString(Resource.String.Confirmar_Datos));



                //define los botones del cuadro de dialogo
                EventHandler<DialogClickEventArgs> enviar = (e, i) =>
                {
                    //Registramos el pedido con una estructura de notificaciones
                    //o si no tiene wifi, por screenshot
                    int idtienda = carrito.getTiendaActiva().idtienda;
                    // Without a connection nothing is validated or sent; only an error toast is
                    // shown.
                    if (compruebaRed())
                    {
                        if (viejo == null)
                        {
                            //validamos correos y celulares

                            bool error = false;
                            EditText txtDir = vista.FindViewById<EditText>(Resource.Id.txtDir);
                            EditText txtNum = vista.FindViewById<EditText>(Resource.Id.txtNum);
                            EditText txtBarrio = vista.FindViewById<EditText>(Resource.Id.txtBarrio);
                            EditText txtTelefono = vista.FindViewById<EditText>(Resource.Id.txtTelefono);
                            EditText txtResponsable = vista.FindViewById<EditText>(Resource.Id.etNombre);
                            //Guardar en el perfil, viejo, y actualizado.
                            string spinnerText = spinnerDir.GetItemAtPosition(spinnerDir.SelectedItemPosition).ToString();
                            EditText infoExtra = vista.FindViewById<EditText>(Resource.Id.txtInfo);
                            // Every field is checked before returning so that each empty one gets
                            // its own error mark at once.
                            if (string.IsNullOrEmpty(txtDir.Text))
                            {
                                txtDir.Error = GetString(Resource.String.errNotEmpty);
                                error = true;
                            }
                            else
                            {
                                txtDir.Error = null;
                            }

                            if (string.IsNullOrEmpty(txtNum.Text))
                            {
                                txtNum.Error = GetString(Resource.String.errNotEmpty);
                                error = true;
                            }
                            else
                            {
                                txtNum.Error = null;
                            }
                            if (string.IsNullOrEmpty(txtBarrio.Text))
                            {
                                txtBarrio.Error = GetString(Resource.String.errNotEmpty);
                                error = true;
                            }
                            else
                            {
                                txtBarrio.Error = null;
                            }
                            if (string.IsNullOrEmpty(txtTelefono.Text))
                            {
                                txtTelefono.Error = GetString(Resource.String.errNotEmpty);
                                error = true;
                            }
                            else
                            {
                                txtTelefono.Error = null;
                            }

                            if (string.IsNullOrEmpty(txtResponsable.Text))
                            {
                                txtResponsable.Error = GetString(Resource.String.errNotEmpty);
                                error = true;
                            }
                            else
                            {
                                txtResponsable.Error = null;
                            }
                            /* En el caso de que sea nuevo el perfil
                             * Guardamos */
                            if (error != true)
                            {
                                // Address format: street type, address text, ", Num. ", number, "
                                // - ", neighbourhood; for example "Calle 10, Num. 5-20 - Centro".
                                String direccion = spinnerText + " " + txtDir.Text + ", Num. " + txtNum.Text + " - " + txtBarrio.Text;


                                cls_perfil perfil = new cls_perfil();
                                perfil.direccion = direccion;
                                perfil.telefono = txtTelefono.Text;
                                perfil.masInfo = infoExtra.Text;
                                perfil.responsable = txtResponsable.Text;
                                /*Guardamos el perfil*/
                                Console.WriteLine(carrito.insertarPerfil(perfil));
                            }
                            else
                            {
                                Toast.MakeText(this, GetString(Resource.String.errNotEmpty), ToastLength.Short).Show();
                                // Returning here keeps the dialog open with the marked errors.
                                return;
                            }


                        }

                        mostrado.Dismiss();
                        // The cart is serialized to indented JSON and sent as the Objson field.
                        List<cls_productos> aList = carrito.getListaCarrito();
                        string json = JsonConvert.SerializeObject(aList,
                                    Newtonsoft.Json.Formatting.Indented);
                        // display and update a modal progressBar
                        ProgressDialog progressDialog = ProgressDialog.Show(this, "por favor espere...", "Enviando el pedido...", true);
                        cls_tienda_activa tienda = carrito.getTiendaActiva();//recuperar la DB donde esta la tienda

                        //Hilo para que se ejecute la respuesta.
                        new Thread(new ThreadStart(() =>
                        {
                            //importante
                            progressDialog.Show();
                            RestClient client = new RestClient(carrito.geIpServidor());

                            RestRequest request = new RestRequest(carrito.getUrlServidor() +
                                "/pedidos.php", Method.POST, DataFormat.Xml);
                            // The profile is read again from the database, so a profile entered in
                            // the form above is the one sent.
                            cls_perfil descrip = carrito.getPerfil().FirstOrDefault();
                            request.AddParameter("direccion", descrip.direccion);//de perfil
                            request.AddParameter("telefono", descrip.telefono);//de perfil
                            request.AddParameter("masInfo", descrip.masInfo);//de perfil
                            request.AddParameter("valorTotal", txtValorTotal.Text);
                            request.AddParameter("nombre", descrip.responsable);//de perfil
                            request.AddParameter("idtienda", idtienda);
                            request.AddParameter("db", tienda.db);
                            request.AddParameter("token", carrito.getToken());
                            request.AddParameter("Objson", json);
                            request.AddParameter("detallesPedido", txtDetallesPedido.Text);
                            // The audio file is attached only after a recording has been started
                            // in this screen.
                            if (archivo)
                            {
                                request.AddFile("archivo", path);
                            }
                            request.RequestFormat = DataFormat.Json;

                            IRestResponse response = client.Execute(request);

                            // Anything other than HTTP 200 with a non-blank body counts as a
                            // failure; the cart is kept and the server text is shown.
                            if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                progressDialog.Dismiss();
                                RunOnUiThread(() =>
                                {
                                    Toast.MakeText(this, "Disculpe, algo inesperado a sucedido " + response.Content, ToastLength.Long).Show();
                                });
                            }
                            else
                            {
                                Console.WriteLine(response.Content);
                                // The cart is cleared only after a successful response, and then
                                // the success screen opens as a new task.
                                carrito.todoLimpio();
                                var intent = new Intent(ApplicationContext,
                                                typeof(pedidoOk));
                                intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTop);
                                StartActivity(intent);

                                Finish();
                            }

                            RunOnUiThread(() =>
                            {
                                progressDialog.Dismiss();
                            });

                        })).Start();
                    }
                    else
                    {
                        mostrado.Dismiss();
                        Toast.MakeText(this, Resource.String.msgException, ToastLength.Long).Show();
                    }


                };
                b.SetPositiveButton("Enviar", (EventHandler<DialogClickEventArgs>)null);

                b.SetNegativeButton("Cancelar", (e, i) =>
                {
                    //ya no necesitamos a b
                    b.Dispose();
                });

                mostrado = b.Show();
                // Enviar's own click replaces the dialog's, which would close it before the
                // fields are checked; enviar closes it when the order goes ahead.
                mostrado.GetButton((int)DialogButtonType.Positive).Click += (e, i) => enviar(e, null);
            };

        }
        #region SOUND SECTION
        /// <summary>
        /// Counts _countSeconds down once per tick; when it reaches 0 it stops recording and plays
        /// the file back.
        /// </summary>
        void OnTimedEvent(object sender, System.Timers.ElapsedEventArgs e)
        {
            _countSeconds--;
            Console.WriteLine(_countSeconds);
            if (_countSeconds == 0)
            {
                _timer.Stop();
                Console.WriteLine("Terminamos");
                _recorder.Stop();
                _recorder.Reset();
                _player.SetDataSource(path);
                _player.Prepare();
                _player.Start();
            }
        }
        /// <summary>
        /// The source, format and encoder must be set in this order before SetOutputFile and
        /// Prepare, or MediaRecorder throws an illegal state exception.
        /// </summary>
        private void comenzar(object sender, EventArgs e)
        {
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.AmrNb);
            _recorder.SetAudioEncoder(AudioEncoder.AmrNb);

            _recorder.SetOutputFile(path);
            _recorder.Prepare();
            _recorder.Start();

            archivo = true;
            grabando = true;
        }

        /// <summary>
        /// Does nothing unless a recording is under way. Stopping then Reset returns the recorder
        /// to its idle state so it can record again, and the file is played back right away for
        /// the customer to hear, in place of any playback still running.
        /// </summary>
        private void parar2(object sender, EventArgs e)
        {
            if (!grabando)
                return;
            grabando = false;
            _recorder.Stop();
            _recorder.Reset();
            _player.Reset();
            _player.SetDataSource(path);
            _player.Prepare();
            _player.Start();
        }

        private void empezar(object sender, EventArgs e)
        {
            _recorder.SetAudioSource(AudioSource.Mic);
            _recorder.SetOutputFormat(OutputFormat.AmrNb);
            _recorder.SetAudioEncoder(AudioEncoder.AmrNb);

            _recorder.SetOutputFile(path);
            _recorder.Prepare();
            _recorder.Start();

            archivo = true;
            grabando = true;

        }

        private void parar(object sender, EventArgs e)
        {
            if (!grabando)
                return;
            grabando = false;
            _recorder.Stop();
            _recorder.Reset();
            _player.Reset();
            _player.SetDataSource(path);
            _player.Prepare();
            _player.Start();
        }
        /// <summary>
        /// devuelve true si tiene conexión
        /// </summary>
        /// <returns></returns>
        public bool compruebaRed()
        {
            // True only when there is an active network that is connected; this does not test
            // whether the server can be reached.
            NetworkInfo networkInfo = ((ConnectivityManager)GetSystemService(ConnectivityService)).ActiveNetworkInfo;
            if (networkInfo != null && networkInfo.IsConnected)
            {
                return true;
            }
            return false;
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            this.MenuInflater.Inflate(Resource.Menu.menu_detalles_carrito, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        #region BACK BUTTON EVENT

        //La app bar muestra el botón para subir (flecha) desde junto al logo de la app. 
        //El elemento de menú tiene la ID, android.R.id.home, que el sistema proporciona para el botón para subir. 
        //Es la configuración de NavUtils a android:parentActivityNameen el manifiesto, que implementa la navegación hacia arriba.

        //en este caso, como para todas las activities que posean appbar
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Android.Resource.Id.Home:
                    // app icon in Action Bar clicked; go home

                    //causa que se regrese al activity padre
                    this.Finish();
                    return true;
                case Resource.Id.menu_home:
                    Finish();
                    return true;
            }

            return base.OnOptionsItemSelected(item);
        }
        #endregion

        /// <summary>
        /// A new recorder and player are created on each resume because OnPause releases them;
        /// after playback ends, Reset lets the player take a new data source.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();
            _recorder = new MediaRecorder();
            _player = new MediaPlayer();
            _player.Completion += delegate {
                _player.Reset();
            };
        }

        /// <summary>
        /// Both objects are released and set to null here; a recording handler that runs while the
        /// screen is paused would find them null.
        /// </summary>
        protected override void OnPause()
        {
            base.OnPause();
            _player.Release();
            _recorder.Release();
            _player.Dispose();
            _recorder.Dispose();
            _player = null;
            _recorder = null;
            grabando = false;
        }
        #endregion
    }
}
