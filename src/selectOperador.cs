/*
 * Lets the user pick an operator from a set of images and enter a phone number and top-up amount.
 * Each image's click handler passes a fixed operator id to hacerRecarga, which opens a dialog
 * built from the recargaParametros layout. When Pagar is pressed the entries are checked in turn.
 * Only a number of at least 10 characters with an amount from 2000 to 50999 starts datosRecarga,
 * carrying the number, amount and operator id as extras. Every rejected entry ends in a toast
 * instead.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using RestSharp;
using RestSharp.Deserializers;
using SQLite;
using Android.Support.V7.App;

namespace solnoTra
{        
    [Activity(Label = "selectOperador", ScreenOrientation = ScreenOrientation.Portrait)]
    public class selectOperador : Android.Support.V7.App.AppCompatActivity
    {
        /// <summary>
        /// One image per operator, each wired in OnCreate to a fixed operator id.
        /// </summary>
        ImageView btnClaro,btnMovistar,btnTigo,btnUff,btnEtb,btnUne,btnVirgin,btnAvantel,btnExito,btnDirectv;
        /// <summary>
        /// Point at the views of the dialog opened most recently, because hacerRecarga assigns them
        /// again each time.
        /// </summary>
        EditText edNumero,edValor;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.selectOperador);
            Android.Support.V7.Widget.Toolbar toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);
            SupportActionBar.Title = GetString(Resource.String.titleEscojaOperardor);
            SupportActionBar.SetIcon(Resource.Drawable.icon);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            btnClaro = FindViewById<ImageView>(Resource.Id.btnClaro);
            btnMovistar = FindViewById<ImageView>(Resource.Id.btnMovistar);
            btnTigo = FindViewById<ImageView>(Resource.Id.btnTigo);
            btnUff = FindViewById<ImageView>(Resource.Id.btnUff);
            btnEtb = FindViewById<ImageView>(Resource.Id.btnEtb);
            btnUne = FindViewById<ImageView>(Resource.Id.btnUne);
            btnVirgin = FindViewById<ImageView>(Resource.Id.btnVirgin);
            btnAvantel = FindViewById<ImageView>(Resource.Id.btnAvantel);
            btnExito = FindViewById<ImageView>(Resource.Id.btnExito);
            btnDirectv = FindViewById<ImageView>(Resource.Id.btnDirectv);

            // The id given to hacerRecarga travels unchanged to datosRecarga as the IdOperador
            // extra and from there to the payment server. Changing one of these numbers changes
            // which operator is charged.
            btnClaro.Click += delegate { 
                int idOperador = 3;//id de operador Claro
                hacerRecarga(idOperador);

            };

            btnMovistar.Click += delegate {
                int idOperador = 5;//id de operador Movistar
                hacerRecarga(idOperador);

            };

            btnTigo.Click += delegate {
                int idOperador = 13;//id de operador Tigo
                hacerRecarga(idOperador);

            };

            btnUff.Click += delegate {
                int idOperador = 31;//id de operador Uff
                hacerRecarga(idOperador);

            };

            btnEtb.Click += delegate
            {
                int idOperador = 67;//id de operador Etb
                hacerRecarga(idOperador);

            };

            btnUne.Click += delegate
            {
                int idOperador = 19;//id de operador Une
                hacerRecarga(idOperador);

            };

            btnVirgin.Click += delegate
            {
                int idOperador = 12;//id de operador Virgin
                hacerRecarga(idOperador);

            };
            
            btnAvantel.Click += delegate {
                int idOperador = 30;//id de operador Avantel
                hacerRecarga(idOperador);

            };

            btnExito.Click += delegate {
                int idOperador = 18;//id de operador Exito
                hacerRecarga(idOperador);
            };

            btnDirectv.Click += delegate {
                int idOperador = 8;//id de operador Directv
                hacerRecarga(idOperador);
            };


        }


        /// <summary>
        /// Builds a new dialog on every call, with no state carried between openings. The positive
        /// button checks the entries and, if they pass, starts datosRecarga. The dialog closes
        /// after either button, so a rejected entry means opening it again from the image.
        /// </summary>
        void hacerRecarga(int idOperador)
        {
            View view = LayoutInflater.Inflate(Resource.Layout.recargaParametros, null);
            edNumero = view.FindViewById<EditText>(Resource.Id.edNumero);
            edValor = view.FindViewById<EditText>(Resource.Id.edValor);
            Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);
            alert.SetView(view);
            alert.SetTitle(GetString(Resource.String.titleHacerRecarga));

            // The handler reads edNumero and edValor when it runs, so it always sees the fields of
            // this dialog, which are the most recently assigned ones.
            alert.SetPositiveButton("Pagar", (senderAlert, args) =>
            {

                // Both fields must be non-empty before any other check; otherwise the empty-field
                // toast is shown.
                if (!(string.IsNullOrEmpty(edNumero.Text) || string.IsNullOrEmpty(edValor.Text)))
                {

                    // The amount field takes only digits; an amount too long for an int is above
                    // the maximum.
                    int valor = int.TryParse(edValor.Text, out int leido) ? leido : int.MaxValue;
                    
                    // The phone length is checked before the amount. The amount checks then run in
                    // order (zero or less, 51000 or more, 1999 or less), so the accepted range is
                    // 2000 to 50999. For example, 1500 gets the minimum toast, 51000 the maximum
                    // toast and 20000 passes.
                    if (edNumero.Length() < 10)
                    {
                        Android.Widget.Toast.MakeText(this, GetString(Resource.String.msgInvalidPhone), Android.Widget.ToastLength.Long).Show();
                        return;
                    }
                    else if (valor <= 0)
                    {
                        Android.Widget.Toast.MakeText(this, GetString(Resource.String.msgInvalidValor), Android.Widget.ToastLength.Long).Show();
                        return;
                    }
                    else if (valor >= 51000)
                    {
                        Android.Widget.Toast.MakeText(this, GetString(Resource.String.msgVMaximoRecarga), Android.Widget.ToastLength.Long).Show();
                        return;
                    }
                    else if (valor <= 1999)
                    {
                        Android.Widget.Toast.MakeText(this, GetString(Resource.String.msgVMinimoRecarga), Android.Widget.ToastLength.Long).Show();
                        return;
                    }
                    else
                    {
                        
                        // The extras are named "numero", "valor" and "IdOperador", which are the
                        // names datosRecarga reads. The amount is sent as an int, matching its
                        // GetIntExtra.
                        Intent intRecarga = new Intent(this, typeof(datosRecarga));
                        intRecarga.PutExtra("numero", edNumero.Text);
                        intRecarga.PutExtra("valor", valor);
                        intRecarga.PutExtra("IdOperador", idOperador);
                        StartActivity(intRecarga);
                       
                       

                    }
                }
                else
                {
                    Android.Widget.Toast.MakeText(this, GetString(Resource.String.msgEmpty), Android.Widget.ToastLength.Long).Show();
                    return;
                }


            });
            // Cancel only disposes the builder; the dialog closes on its own after the click.
            alert.SetNegativeButton("Cancelar", (senderAlert, args) =>
            {
                alert.Dispose();
            });

            alert.Show();
        }
        /// <summary>
        /// The up arrow enabled in OnCreate finishes the activity. Other items go to the base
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
       
    }
}
