/*
 * SQLite-net mapped supplier product keyed by idproducto. ListaClientes serializes a list of these
 * with Newtonsoft.Json and posts it as Objson, so these property names become the JSON keys the
 * server receives. valor, descuento and valornormal are decimals.
 */
using Android.Widget;
using Android.Content;
using RestSharp;
using Android.Graphics;
using Android.Media;
using Android.Views;
using SQLite;


namespace solnoTra
{
    public class cls_productos_proveedor
    {
        [PrimaryKey]
        public int idproducto { get; set; }
        public string codins { get; set; }
        public string nombre { get; set; }
        public string marca { get; set; }
        public string nombrecategoria { get; set; }
        public string nombreunidad { get; set; }
        public int cantidad { get; set; }
        public int idcategoria { get; set; }
        public decimal valor { get; set; }
        public string descripcion { get; set; }
        public int carrito { get; set; }
        public int invinicial { get; set; }
        public decimal descuento { get; set; }
        public decimal valornormal { get; set; }
    }
}
