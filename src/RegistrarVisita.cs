/*
 * Registers a seller's visit to a customer with a reason. On creation, cargarListas loads the
 * customers from carrito and the active supplier's reasons on a worker thread, then fills the two
 * spinners. The fields clientes and motivos keep the same order as the spinner items, so registrar
 * can map the selected positions back to objects. registrar checks both selections and sends the
 * supplier db, seller cedula, customer nit and reason id on another worker thread. It then shows
 * an alert with the outcome.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;

namespace solnoTra
{
    /// <summary>
    /// The seller picks a local customer and a reason of the active supplier and registers the
    /// visit with the server.
    /// </summary>
    [Activity(Label = "Registrar Visita", ScreenOrientation = ScreenOrientation.Portrait)]
    public class RegistrarVisita : Activity
    {
        md_carrito carrito = new md_carrito();
        Spinner spClientesVisita;
        Spinner spMotivos;
        Button btnRegistrarVisita;
        /// <summary>
        /// Replaced whole on the UI thread by cargarListas. Until then both lists are empty, so
        /// registrar turns down any press made before loading ends.
        /// </summary>
        List<cls_clientes> clientes = new List<cls_clientes>();
        List<cls_motivos> motivos = new List<cls_motivos>();

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.registrar_visita);

            spClientesVisita = FindViewById<Spinner>(Resource.Id.spClientesVisita);
            spMotivos = FindViewById<Spinner>(Resource.Id.spMotivos);
            btnRegistrarVisita = FindViewById<Button>(Resource.Id.btnRegistrarVisita);

            btnRegistrarVisita.Click += (sender, e) => registrar();

            cargarListas();
        }

        /// <summary>
        /// Customers come from the local database, reasons from the server; both are shown once the
        /// worker is done.
        /// </summary>
        void cargarListas()
        {
            var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Cargando clientes y motivos...", true);

            new Thread(new ThreadStart(delegate
            {
                // A null list from carrito is shown as an empty spinner once the UI thread takes
                // over.
                List<cls_clientes> listaClientes = carrito.getAllClientesProveedor();
                // Stays null if getProveedorActivo or getAllMotivos throws, which the UI thread
                // reads as a failed load of reasons.
                List<cls_motivos> listaMotivos = null;
                try
                {
                    cls_proveedores proveedor = carrito.getProveedorActivo();
                    listaMotivos = carrito.getAllMotivos(proveedor.db);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                RunOnUiThread(() =>
                {
                    clientes = listaClientes ?? new List<cls_clientes>();
                    motivos = listaMotivos ?? new List<cls_motivos>();

                    // Item i of each spinner is item i of the matching list, which registrar
                    // relies on when it indexes by SelectedItemPosition.
                    spClientesVisita.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, clientes.Select(c => c.nombre).ToList());
                    spMotivos.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleSpinnerItem, motivos.Select(m => m.motivo).ToList());

                    progressDialog.Dismiss();

                    // Only the reasons are reported; customers come from local data, and an empty
                    // customer list gives no message here.
                    if (listaMotivos == null)
                    {
                        Toast.MakeText(this, "No se pudieron cargar los motivos, verifique su conexión a Internet.", ToastLength.Long).Show();
                    }
                });
            })).Start();
        }

        void registrar()
        {
            int posCliente = spClientesVisita.SelectedItemPosition;
            int posMotivo = spMotivos.SelectedItemPosition;

            // An empty spinner reports position -1, so an empty or failed load of either list
            // stops here with this toast rather than indexing out of range.
            if (posCliente < 0 || posCliente >= clientes.Count || posMotivo < 0 || posMotivo >= motivos.Count)
            {
                Toast.MakeText(this, "Seleccione un cliente y un motivo de la visita", ToastLength.Short).Show();
                return;
            }

            // Taken before the worker starts, so the request and the success message use the
            // choice made at the press, even if the spinners change meanwhile.
            cls_clientes cliente = clientes[posCliente];
            cls_motivos motivo = motivos[posMotivo];

            var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Registrando la visita...", true);

            new Thread(new ThreadStart(delegate
            {
                string respuesta = null;
                try
                {
                    cls_vendedor vendedor = carrito.getVendedor();
                    cls_proveedores proveedor = carrito.getProveedorActivo();
                    respuesta = carrito.registrarVisita(proveedor.db, vendedor.cedula, cliente.nit, motivo.idmotivo);
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();

                    Android.App.AlertDialog.Builder alerta = new Android.App.AlertDialog.Builder(this);
                    // The server answers 1 when it stored the visit.
                    if (respuesta != null && respuesta.Trim() == "1")
                    {
                        alerta.SetTitle("Visita registrada");
                        alerta.SetMessage("La visita a " + cliente.nombre + " quedó registrada.");
                    }
                    else
                    {
                        alerta.SetTitle("Error");
                        alerta.SetMessage("No se pudo registrar la visita, verifique que cuenta con Internet e intente de nuevo.");
                    }
                    // The Ok button only closes the alert; the screen stays open for another
                    // visit.
                    alerta.SetPositiveButton("Ok", (senderAlert, args) =>
                    {
                    });
                    alerta.Show();
                });
            })).Start();
        }
    }
}
