/*
 * Lists the stored suppliers and decides on a tap whether the user can go straight to that
 * supplier's categories or must log in first. A direct entry runs on a background thread that
 * loads the supplier's categories and marks it active, then replaces this screen with
 * ListaCategoriasProveedor. Any other tap opens login with the tapped supplier's
 * idproveedorsolnotra and company name as extras.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using System.Collections.Generic;
using Android.Content.PM;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Support.V4.Widget;
using Actionbar = Android.Support.V7.App.ActionBar;
using System.Threading;

namespace solnoTra
{
    [Activity(Label = "ListaProveedores", ScreenOrientation = ScreenOrientation.Portrait)]
    public class ListaProveedores : AppCompatActivity
    {
        ListView lvProveedores;
        md_carrito carrito = new md_carrito();
        /// <summary>
        /// Backing list for the adapter; item-click positions index into it directly.
        /// </summary>
        List<cls_proveedores> proveedores;
        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.proveedores);
            var toolbar = FindViewById<Android.Support.V7.Widget.Toolbar>(Resource.Id.toolbar);
            SetSupportActionBar(toolbar);

            SupportActionBar.Title = "SolnoTra";
            SupportActionBar.Subtitle = "Proveedores";
            SupportActionBar.SetIcon(Resource.Drawable.ic_dist);
            SupportActionBar.SetHomeButtonEnabled(true);
            SupportActionBar.SetDisplayHomeAsUpEnabled(true);

            lvProveedores = FindViewById<ListView>(Resource.Id.lvProveedores);
            proveedores = carrito.getProveedores();
            lvProveedores.Adapter = new item_proveedores_Adapter(this, proveedores);

            lvProveedores.ItemClick += OnListItemClick;
        }

        /// <summary>
        /// A stored seller counts only when its idproveedor equals the supplier's
        /// idproveedorsolnotra. Otherwise login opens with that supplier's id and name.
        /// </summary>
        void OnListItemClick(object sender, AdapterView.ItemClickEventArgs e)
        {
            var vendedorItems = proveedores[e.Position];
            // A null seller and a seller of another supplier both lead to the same login intent
            // below.
            cls_vendedor vendedor = carrito.getVendedor();

            if (vendedor != null)
            {
                if (vendedor.idproveedor == vendedorItems.idproveedorsolnotra)
                {
                    var progressDialog = Android.App.ProgressDialog.Show(this, "Por favor espere...", "Comprobando información!", true);
                    progressDialog.Show();

                    new Thread(new ThreadStart(delegate
                    {
                        // The lookup uses the seller's idproveedor, which the check above has
                        // matched to the tapped idproveedorsolnotra.
                        cls_proveedores prov = carrito.getProveedor(vendedor.idproveedor);
                        // Categories are loaded and the supplier is activated before the
                        // categories screen is started, so that screen opens only after both calls
                        // return.
                        carrito.getCategorias(prov.db);
                        carrito.activarProveedor(prov.idproveedorsolnotra);

                        RunOnUiThread(() =>
                        {
                            progressDialog.Dismiss();
                            Intent i = new Intent(this, typeof(ListaCategoriasProveedor));
                            StartActivity(i);

                            // Finishing removes this list from the back stack, so Back from the
                            // categories screen skips it.
                            Finish();
                        });
                    })).Start();
                }
                else
                {
                    // Login receives the tapped supplier's id and name, not the stored seller's.
                    Intent i = new Intent(this, typeof(login));
                    i.PutExtra("idproveedorsolnotra", vendedorItems.idproveedorsolnotra);
                    i.PutExtra("empresa", vendedorItems.empresa);
                    StartActivity(i);
                }
            }
            else
            {
                Intent i = new Intent(this, typeof(login));
                i.PutExtra("idproveedorsolnotra", vendedorItems.idproveedorsolnotra);
                i.PutExtra("empresa", vendedorItems.empresa);
                StartActivity(i);
            }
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
