/*
 * Signs a seller in to the supplier chosen in the previous screen, which is identified by the
 * idproveedorsolnotra and empresa extras. The credential check and the loads that follow it run on
 * a worker thread. The outcome is then shown on the UI thread, either as an error dialog or by
 * replacing this screen with the categories screen. After a successful login the supplier's
 * categories and products are loaded and the supplier is made active, and clients are fetched on
 * separate threads.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using System.Threading;

namespace solnoTra
{
    [Activity(Label = "login", ScreenOrientation = ScreenOrientation.Portrait)]
    public class login : AppCompatActivity
    {
        md_carrito carrito = new md_carrito();
        EditText txtUsuario;
        EditText txtClave;
        Button btnEntrar;
        int idproveedorsolnotra;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.login);

            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            // A missing extra gives 0, and the supplier lookup below then runs with 0.
            this.idproveedorsolnotra = this.Intent.GetIntExtra("idproveedorsolnotra", 0);
            String empresa = this.Intent.GetStringExtra("empresa");

            // The supplier is looked up once and captured by the click handler; its id and db
            // drive the login and every load after it.
            cls_proveedores proveedor = carrito.getProveedor(this.idproveedorsolnotra);

            SupportActionBar.Title = empresa;
            SupportActionBar.Subtitle = "Iniciar sesión";
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);
            SupportActionBar.SetIcon(Resource.Drawable.ic_dist);

            txtUsuario = FindViewById<EditText>(Resource.Id.txtUsuario);
            txtClave = FindViewById<EditText>(Resource.Id.txtClave);
            btnEntrar = FindViewById<Button>(Resource.Id.btnEntrar);

            btnEntrar.Click += (sender, e) =>
            {
                var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Comprobando información!", true);
                progressDialog.Show();

                new Thread(new ThreadStart(delegate
                {
                    // The login call runs on this worker thread. Its result is 1 for success, 0
                    // for bad credentials and -1 for a connection problem.
                    int result = carrito.logueo(proveedor.idproveedorsolnotra, proveedor.db, txtUsuario.Text, txtClave.Text);

                    if (result == 1)
                    {
                        // These loads finish in order before the result is posted, so the
                        // categories screen opens with categories and products loaded and the
                        // supplier active.
                        carrito.getCategorias(proveedor.db);
                        carrito.getAllProductos(proveedor.db);
                        carrito.activarProveedor(proveedor.idproveedorsolnotra);

                        // The supplier is read back from carrito's active record after activation
                        // instead of reusing proveedor.
                        cls_proveedores prov = carrito.getProveedorActivo();
                        Console.WriteLine("Proveedor db " + prov.db);
                        // Supplier id 28 loads only the current seller's clients, by idvendedor.
                        // Every other supplier loads all clients from its db.
                        if (prov.idproveedorsolnotra == 28)
                        {
                            
                            cls_vendedor vendedor = carrito.getVendedor();
                            // Client loading starts its own thread and is not waited on, so the
                            // categories screen may open before the clients arrive.
                            cargaClientesPorVendedor(prov.db, vendedor.idvendedor);
                        }
                        else
                        {
                            cargaClientes(prov.db);
                        }
                    }

                    RunOnUiThread(() =>
                    {
                        Android.App.AlertDialog.Builder alert = new Android.App.AlertDialog.Builder(this);

                        // A result other than -1, 0 or 1 matches no case and shows nothing. The
                        // later post still closes the progress dialog.
                        switch (result)
                        {
                            case -1:
                                alert.SetTitle("Error");
                                alert.SetMessage("Se presentó un problema de conexión con el servidor, por favor cierre la App, verifique que cuenta con Internet y abra de nuevo la App SolnoTra.");
                                alert.SetPositiveButton("Ok", (senderAlert, args) =>
                                {
                                });
                                alert.Show();
                                break;
                            case 0:
                                alert.SetTitle("Error");
                                alert.SetMessage("Usuario o Clave incorrectos, intente de nuevo por favor!");
                                alert.SetPositiveButton("Ok", (senderAlert, args) =>
                                {
                                });
                                alert.Show();
                                break;
                            case 1:
                                progressDialog.Dismiss();
                             
                                Intent i = new Intent(this, typeof(ListaCategoriasProveedor));
                                // ClearTop with NewTask starts the categories screen at the top of
                                // the stack. Finish then drops login, so Back does not return to
                                // it.
                                i.SetFlags(ActivityFlags.ClearTop | ActivityFlags.NewTask);
                                StartActivity(i);

                                Finish();
                                break;
                        }

                    });

                    // This post is queued after the result handler and runs after it. It closes
                    // the dialog in the error cases, which leave it open.
                    RunOnUiThread(() =>
                    {
                        progressDialog.Dismiss();
                    });
                })).Start();
            };
        }

        /// <summary>
        /// Loads every client of db on its own thread and returns at once; the action posted back
        /// to the UI thread is empty.
        /// </summary>
        public void cargaClientes(string db)
        {
            new Thread(new ThreadStart(() =>
            {
                carrito.getAllClientes(db);

                RunOnUiThread(() =>
                {

                });
            })).Start();
        }

        /// <summary>
        /// Same as cargaClientes, but limited to the clients of idvendedor.
        /// </summary>
        public void cargaClientesPorVendedor(string db, int idvendedor)
        {
            new Thread(new ThreadStart(() =>
            {
                carrito.getAllClientesVendedor(db, idvendedor);

                RunOnUiThread(() =>
                {

                });
            })).Start();
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            var id = item.ItemId;
            if (id == Android.Resource.Id.Home)
            {
                Finish();
                return true;
            }

            return base.OnOptionsItemSelected(item);
        }
    }

}
