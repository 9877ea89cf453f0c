/*
 * Collects card and billing details for a top-up whose phone number, amount and operator id arrive
 * as Intent extras, then posts them to the payment server with RestSharp. While the card number is
 * typed, a TextChanged handler matches its leading digits to a brand, shows that brand's icon at
 * the end of the field and keeps the brand name in tipoTarjeta for the request. Sending needs
 * md_carrito.VerificarTarjeta to accept the number, every field to be filled and an active
 * connection. The call then runs on a background thread behind a progress dialog. A readable
 * answer goes through carrito.setError and getError and is shown in an alert; anything else ends
 * in a toast or only a log line.
 */
using System;
using System.Net;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Text;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Serialization.Json;
using SQLite;
using Android.Support.V7.App;

namespace solnoTra
{
    [Activity(Label = "datosRecarga", ScreenOrientation = ScreenOrientation.Portrait)]
    public class datosRecarga : Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// Views looked up in OnCreate; the send handler and validaCampos read them later, so they
        /// must be assigned before any click can happen.
        /// </summary>
        private Button btnCancelar, btnEnviar;
        private EditText 
            edNumeroTarjeta ,
            edMes,
            edAno ,
            edCVV ,
            edNombres ,
            edApellidos,            
            edNumeroCC,            
            edCiudad,            
            edDireccion,            
            edTelefono,
            edCorreo;
        
        /// <summary>
        /// numeroCelular, valorRecarga and IdOperador come from the Intent, tipoTarjeta from the
        /// card-number handler and ipMovil from getIp. Each is sent with the payment request.
        /// </summary>
        string numeroCelular, tipoTarjeta,ipMovil;
        int valorRecarga, IdOperador;


        /// <summary>
        /// Supplies the card-number check, the server base address and payment path, and the error
        /// object used to read the server's answer.
        /// </summary>
        private md_carrito carrito = new md_carrito();
        protected override void OnCreate(Bundle bundle)
        {

            base.OnCreate(bundle);

            SetContentView(Resource.Layout.datosTarjeta);

            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            // The toolbar has to become the support action bar before SupportActionBar is used,
            // because the following calls configure that toolbar.
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.msgDatosTarjeta);
            SupportActionBar.SetIcon(Resource.Drawable.icon);
            // Turns on the up arrow, which OnOptionsItemSelected handles by finishing the
            // activity.
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            // Extras put by selectOperador. A missing valor or IdOperador reads as 0, and a
            // missing numero reads as null.
            numeroCelular = Intent.GetStringExtra("numero");
            valorRecarga = Intent.GetIntExtra("valor", 0);
            IdOperador = Intent.GetIntExtra("IdOperador", 0);

            Console.WriteLine("Numero {0}, valor {1}", numeroCelular, valorRecarga);
            btnCancelar = FindViewById<Button>(Resource.Id.btnCancelar);
            btnEnviar = FindViewById<Button>(Resource.Id.btnEnviar);


            edNumeroTarjeta = FindViewById<EditText>(Resource.Id.edNumeroTarjeta);
            edMes = FindViewById<EditText>(Resource.Id.edMes);
            edAno = FindViewById<EditText>(Resource.Id.edAno);
            edCVV = FindViewById<EditText>(Resource.Id.edCVV);
           
            edNombres = FindViewById<EditText>(Resource.Id.edNombres);
            edApellidos = FindViewById<EditText>(Resource.Id.edApellidos);
            edNumeroCC = FindViewById<EditText>(Resource.Id.edNumeroCC);           
            edCiudad = FindViewById<EditText>(Resource.Id.edCiudad);            
            edDireccion = FindViewById<EditText>(Resource.Id.edDireccion);            
            edTelefono = FindViewById<EditText>(Resource.Id.edTelefono);            
            edCorreo = FindViewById<EditText>(Resource.Id.edCorreo);

            // The device address is read once, when the activity is created, and sent later as
            // edIp. getIp resolves this device's own host name.
            ipMovil = getIp();

            // Cancel closes the screen without sending anything.
            btnCancelar.Click += delegate {

                this.Finish();
                
            };

            // Runs on every edit with the whole field text. A brand is chosen only when the text
            // is exactly 1, 2, 3, 4 or 6 characters long and equals a listed prefix. At a longer
            // length with no match, the earlier brand stays. Typing 3 then 4 works like this: at
            // "3" the icon is cleared, and at "34" Amex is set. A number pasted in one step skips
            // these lengths, so no brand is detected from it.
            edNumeroTarjeta.TextChanged += (sender, e) => {
                string s = e.Text.ToString();
                int t = s.Length;
                int lectRes;

                // Below two digits the brand of a number typed before is cleared.
                if (t < 2)
                {
                    edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, null, null);
                    tipoTarjeta = null;
                }
               
                // The clear above has already run in this same call, so typing "4" first empties
                // the icon and then sets Visa. Deleting back to "4" sets Visa again.
                if (t == 1 && s == "4") {

                    // The icon is looked up by drawable name at run time. Passing it as the third
                    // argument puts it at the end side of the field.
                    lectRes = Resources.GetIdentifier("visa", "drawable", PackageName);
                    edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                    Console.WriteLine("Visa");
                    tipoTarjeta = "Visa";
                }

                // The two-digit prefixes are tested in order and only the first matching branch
                // runs. For example, "51" gives MasterCard, "65" gives Discover and "36" gives
                // DinersClub.
                if (t == 2)
                {
                    if (s == "34" || s == "37")
                    {
                        lectRes = Resources.GetIdentifier("amex", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("AMERICAN EXPRESS");
                        tipoTarjeta = "AmericanExpress";
                    }
                    else if (s == "51" || s == "52" || s == "53" || s == "54" || s == "55")
                    {
                        lectRes = Resources.GetIdentifier("mastercard", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("MASTER CARD");
                        tipoTarjeta = "MasterCard";
                    }
                    else if (s == "65")
                    {
                        lectRes = Resources.GetIdentifier("discover", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DISCOVER");
                        tipoTarjeta = "Discover";
                    }
                    else if (s == "54" || s == "38" || s == "39" || s == "36" || s == "55")
                    {
                        lectRes = Resources.GetIdentifier("dinersclub", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DINERS CLUB");
                        tipoTarjeta = "DinersClub";
                    }
                }
                // A match at three or more digits replaces whatever brand two digits chose. For
                // example, "300" follows "30", which matched nothing, and becomes DinersClub.
                if (t == 3)
                {

                    if (s == "644" || s == "649")
                    {
                        lectRes = Resources.GetIdentifier("discover", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DISCOVER");
                        tipoTarjeta = "Discover";
                    }
                    else if (s == "300" || s == "305" || s == "309")
                    {
                        lectRes = Resources.GetIdentifier("dinersclub", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DINERS CLUB");
                        tipoTarjeta = "DinersClub";
                    }
                }
                // At 4 digits the MasterCard 2-series takes the whole range 2221 to 2720.
                if (t == 4)
                {
                    // "6011" passes through "60", which matched nothing, so Discover is set only
                    // when the fourth digit arrives.
                    if (s == "6011")
                    {
                        lectRes = Resources.GetIdentifier("discover", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DISCOVER");
                        tipoTarjeta = "Discover";
                    }
                    else if (string.CompareOrdinal(s, "2221") >= 0 && string.CompareOrdinal(s, "2720") <= 0)
                    {
                        lectRes = Resources.GetIdentifier("mastercard", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("MASTER CARD");
                        tipoTarjeta = "MasterCard";
                    }
                    else if (s == "2014" || s == "2149")
                    {
                        lectRes = Resources.GetIdentifier("dinersclub", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DINERS CLUB");
                        tipoTarjeta = "DinersClub";
                    }
                }
                // The six-digit prefixes are the last check. Beyond six characters no branch runs,
                // and the brand settled so far is what gets sent.
                if (t == 6)
                {
                    if (s == "622126" || s == "622925")
                    {
                        lectRes = Resources.GetIdentifier("discover", "drawable", PackageName);
                        edNumeroTarjeta.SetCompoundDrawablesRelativeWithIntrinsicBounds(null, null, Resources.GetDrawable(lectRes), null);
                        Console.WriteLine("DISCOVER");
                        tipoTarjeta = "Discover";
                    }

                }
            };

            // The checks run in order (card number, filled fields, network), and each failure
            // gives its own feedback before anything is sent.
            btnEnviar.Click += delegate {
                if (carrito.VerificarTarjeta(edNumeroTarjeta.Text))
                {
                    //validamos campos
                    if (!validaCampos())
                    {

                        if (compruebaRed())
                        {

                            // ProgressDialog.Show already displays an indeterminate dialog. The
                            // worker thread below closes it when the request ends.
                            var progressDialog = ProgressDialog.Show(this, GetString(Resource.String.msgProcesando), GetString(Resource.String.msgPorFavorEspere), true);
                            progressDialog.SetProgressStyle(ProgressDialogStyle.Spinner);
                            progressDialog.Show();
                            // The HTTP call runs on its own thread because Android does not allow
                            // network access on the main thread. Any view work from inside the
                            // thread goes through RunOnUiThread.
                            new System.Threading.Thread(new System.Threading.ThreadStart(delegate
                            {
                
                                // The base address comes from carrito.geIpServidor, and the path
                                // is carrito.getUrlPagos followed by "/procesa.php".
                                var client = new RestClient(carrito.geIpServidor());

                                var request = new RestRequest(carrito.getUrlPagos() + "/procesa.php", Method.POST, DataFormat.Xml);
                                // Each value is sent under the parameter name shown, and these
                                // names are what the server receives. The phone number, amount,
                                // operator id, brand and device address follow the form fields.
                                request.AddParameter("edNumeroTarjeta", edNumeroTarjeta.Text);
                                request.AddParameter("edMes", edMes.Text);
                                request.AddParameter("edAno", edAno.Text);
                                request.AddParameter("edCVV", edCVV.Text);
                                request.AddParameter("edNombres", edNombres.Text);
                                request.AddParameter("edApellidos", edApellidos.Text);
                                request.AddParameter("edNumeroCC", edNumeroCC.Text);
                                request.AddParameter("edCiudad", edCiudad.Text);
                                request.AddParameter("edDireccion", edDireccion.Text);
                                request.AddParameter("edTelefono", edTelefono.Text);
                                request.AddParameter("edCorreo", edCorreo.Text);
                                request.AddParameter("edNumeroCelular", numeroCelular);
                                request.AddParameter("edValorRecarga", valorRecarga);
                                request.AddParameter("edIdOperador", IdOperador);
                                request.AddParameter("edTipoTarjeta", tipoTarjeta);
                                request.AddParameter("edIp", ipMovil);
                                request.RequestFormat = DataFormat.Json;
                    
                                // Execute blocks this worker thread until the server answers or
                                // the call fails. A failed call is reported in the response, with
                                // no content and a status other than OK, so it also reaches the
                                // first branch below.
                                IRestResponse response = client.Execute(request);
                    
                                // An empty body or any status other than 200 only closes the
                                // dialog and logs the content; the user gets no message.
                                if (string.IsNullOrWhiteSpace(response.Content) || response.StatusCode != HttpStatusCode.OK)
                                {
                                    
                                    progressDialog.Dismiss();
                                    Console.WriteLine("Error antes {0}",response.Content);
                                }
                                else
                                {
                                    var deserializer = new JsonDeserializer();
                                    // A 200 answer that is not JSON (an error page) leaves retorno
                                    // null and ends in the failure toast below.
                                    cls_errores retorno = null;
                                    try
                                    {
                                        // Reads the response body as JSON into cls_errores.
                                        retorno = deserializer.Deserialize<cls_errores>(response);
                                    }
                                    catch (System.Runtime.Serialization.SerializationException)
                                    {
                                    }

                                    // The null test comes first, so setError is called only with a
                                    // parsed object. When setError returns true, getError supplies
                                    // the code and message shown next.
                                    if (retorno != null && carrito.setError(retorno))
                                    {
                                        cls_errores e = carrito.getError();
                                        Console.WriteLine("Codigo {0}",e.codigo);
                                        // Code 400 is shown under the communication-error title.
                                        // Every other code is shown under the failed-recharge
                                        // title. Both alerts show the server's mensaje.
                                        if (e.codigo == 400)
                                        {
                                            // Alerts have to be built and shown on the UI thread,
                                            // not on this worker thread.
                                            RunOnUiThread(() => {
                                                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                                                alert.SetTitle(GetString(Resource.String.msgErrorComunicarse));
                                                alert.SetMessage(e.mensaje);
                                                // The dialog closes itself when the button is
                                                // clicked; the handler only disposes the builder.
                                                alert.SetNeutralButton("Ok", (k, p) =>
                                                {
                                                    alert.Dispose();
                                                });
                                                alert.Show();
                                            });
                                        }
                                        else
                                        {
                                            Console.WriteLine("Esto regreso {0}", e.mensaje);
                                            RunOnUiThread(() => {
                                                Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
                                                alert.SetTitle(GetString(Resource.String.msgRecargaFallida));
                                                alert.SetMessage(e.mensaje);
                                                alert.SetNeutralButton("Ok", (sender, args) =>
                                                {
                                                    alert.Dispose();
                                                });
                                                alert.Show();
                                            });
                                        }
                                                                              
                                    }
                                    else
                                    {
                                        // Reached when the body could not be parsed or setError
                                        // returned false.
                                        RunOnUiThread(() => {
                                            Toast.MakeText(this, GetString(Resource.String.msgErrorAlGestionar), ToastLength.Long).Show();
                                        });
                                    }

                                }

                                
                                // Runs after every path of the request, including the early
                                // failure branch, so the progress dialog never outlives the
                                // thread.
                                RunOnUiThread(() => {
                                    progressDialog.Dismiss();
                                });
                            })).Start();
                        }
                        else
                        {
                            // With no active connection nothing is sent, and a short toast is
                            // shown.
                            Toast.MakeText(this, GetString(Resource.String.msgConectividad), ToastLength.Short).Show();
                        }
                    }
                    
                }
                else
                {
                    // When VerificarTarjeta rejects the number, the other fields are not checked
                    // at all.
                    Toast.MakeText(this, GetString(Resource.String.msgNumeroTarjetaInvalido), ToastLength.Long).Show();
                }
            };
          
        }

        /// <summary>
        /// The up arrow enabled in OnCreate closes this screen. Other menu items go to the base
        /// handling.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            
            if (id == Android.Resource.Id.Home)
            {

                this.Finish();

                return true;
            }        

            return base.OnOptionsItemSelected(item);
        }

        

        /// <summary>
        /// Checks all eleven fields without stopping at the first empty one, so every empty field
        /// shows its error at once and filled fields lose any old error. Only emptiness is tested,
        /// so a field holding just a space counts as filled. It returns true if at least one field
        /// is empty.
        /// </summary>
        bool validaCampos()
        {
            bool valido = false;
                

            if (string.IsNullOrEmpty(edNumeroTarjeta.Text))
            {
                edNumeroTarjeta.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edNumeroTarjeta.Error = null;
            }

            if (string.IsNullOrEmpty(edMes.Text))
            {
                edMes.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edMes.Error = null;
            }

            if (string.IsNullOrEmpty(edAno.Text))
            {
                edAno.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edAno.Error = null;
            }

            if (string.IsNullOrEmpty(edCVV.Text))
            {
                edCVV.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edCVV.Error = null;
            }
            if (string.IsNullOrEmpty(edNombres.Text))
            {
                edNombres.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edNombres.Error = null;
            }

            if (string.IsNullOrEmpty(edApellidos.Text))
            {
                edApellidos.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edApellidos.Error = null;
            }

            if (string.IsNullOrEmpty(edNumeroCC.Text))
            {
                edNumeroCC.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edNumeroCC.Error = null;
            }

            if (string.IsNullOrEmpty(edCiudad.Text))
            {
                edCiudad.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edCiudad.Error = null;
            }

            if (string.IsNullOrEmpty(edDireccion.Text))
            {
                edDireccion.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edDireccion.Error = null;
            }

            if (string.IsNullOrEmpty(edTelefono.Text))
            {
                edTelefono.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edTelefono.Error = null;
            }

            if (string.IsNullOrEmpty(edCorreo.Text))
            {
                edCorreo.Error = GetString(Resource.String.txtInvalid);
                valido = true;
            }
            else
            {
                edCorreo.Error = null;
            }

            return valido;
        }



        /// <summary>
        /// Returns true only when there is an active network and it reports itself connected.
        /// ActiveNetworkInfo is null when no network is active, which gives false.
        /// </summary>
        public bool compruebaRed()
        {

            ConnectivityManager cm = (ConnectivityManager)GetSystemService(Android.Content.Context.ConnectivityService);
            NetworkInfo networkInfo = cm.ActiveNetworkInfo;

            if (networkInfo != null && networkInfo.IsConnected)
            {

                return true;
            }

            return false;
        }

        /// <summary>
        /// Resolves the device's host name and returns the first address as text. It returns null
        /// when the lookup gives no array or the first entry is null.
        /// </summary>
        public string getIp()
        {

            IPAddress[] adrlist = Dns.GetHostAddresses(System.Net.Dns.GetHostName());
            string devolver = string.Empty;

            if ((adrlist != null) && (adrlist[0] != null))
            {
                devolver = adrlist[0].ToString();
            }
            else
            {
                devolver = null;
            }

            return devolver;
        }
    }
}
