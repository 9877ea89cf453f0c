/*
 * Shows one seller's returns for a date typed as yyyy-MM-dd; the box starts with today and is
 * queried once as the screen opens. buscarDevoluciones shows a progress dialog and asks carrito on
 * a worker thread, using the active supplier's db, the seller's cedula and the date. It turns each
 * JSON object of the answer into one text line. Back on the UI thread it dismisses the dialog,
 * fills the list, and shows a toast for no returns or for a failed request.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Threading;
using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Widget;
using Newtonsoft.Json.Linq;

namespace solnoTra
{
    /// <summary>
    /// The seller's returns for one date (today by default), as the server lists them.
    /// </summary>
    [Activity(Label = "Devoluciones", ScreenOrientation = ScreenOrientation.Portrait)]
    public class Devoluciones : Activity
    {
        md_carrito carrito = new md_carrito();
        EditText txtFechaDevolucion;
        Button btnBuscarDevoluciones;
        ListView lvDevoluciones;
        /// <summary>
        /// es-CO currency format for each return's valor; with useUserOverride false, the device's
        /// own regional settings do not change it.
        /// </summary>
        NumberFormatInfo nfi = new CultureInfo("es-CO", false).NumberFormat;

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.devoluciones);

            txtFechaDevolucion = FindViewById<EditText>(Resource.Id.txtFechaDevolucion);
            btnBuscarDevoluciones = FindViewById<Button>(Resource.Id.btnBuscarDevoluciones);
            lvDevoluciones = FindViewById<ListView>(Resource.Id.lvDevoluciones);

            txtFechaDevolucion.Text = DateTime.Today.ToString("yyyy-MM-dd");

            btnBuscarDevoluciones.Click += (sender, e) => buscarDevoluciones();

            // Today's returns are shown at once, as if the button had been pressed.
            buscarDevoluciones();
        }

        void buscarDevoluciones()
        {
            // The date is sent as typed, only trimmed; nothing checks its format here.
            string fecha = txtFechaDevolucion.Text.Trim();

            var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Consultando devoluciones...", true);

            new Thread(new ThreadStart(delegate
            {
                // Stays null when the answer cannot be read; an empty answer means no returns.
                List<string> lineas = null;
                try
                {
                    cls_vendedor vendedor = carrito.getVendedor();
                    cls_proveedores proveedor = carrito.getProveedorActivo();
                    string respuesta = carrito.getDevoluciones(proveedor.db, vendedor.cedula, fecha);

                    var lista = new List<string>();
                    if (!string.IsNullOrWhiteSpace(respuesta))
                    {
                        foreach (JToken d in JArray.Parse(respuesta))
                        {
                            // A missing or null valor counts as 0, and a non-numeric one throws
                            // into the catch below. The names and cantidad go in as strings, so a
                            // missing one adds nothing to the line.
                            decimal valor = (decimal?)d["valor"] ?? 0;
                            lista.Add((string)d["cliente"] + " - " + (string)d["producto"] + " x " + (string)d["cantidad"] + "  " + valor.ToString("C", nfi));
                        }
                    }
                    // Any exception from getVendedor through JArray.Parse also skips this, so
                    // lineas stays null and ends as the connection toast.
                    if (respuesta != null)
                    {
                        lineas = lista;
                    }
                }
                catch (Exception ex)
                {
                    Console.WriteLine(ex.Message);
                }

                RunOnUiThread(() =>
                {
                    progressDialog.Dismiss();

                    // The list is replaced even on failure, so the previous search's lines never
                    // stay on screen under a new date.
                    lvDevoluciones.Adapter = new ArrayAdapter<string>(this, Android.Resource.Layout.SimpleListItem1, lineas ?? new List<string>());

                    if (lineas == null)
                    {
                        Toast.MakeText(this, "Se presentó un problema de conexión con el servidor, verifique que cuenta con Internet e intente de nuevo.", ToastLength.Long).Show();
                    }
                    else if (lineas.Count == 0)
                    {
                        Toast.MakeText(this, "No hay devoluciones para esta fecha", ToastLength.Short).Show();
                    }
                });
            })).Start();
        }
    }
}
