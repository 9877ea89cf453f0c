/*
 * SQLite-net mapped product keyed by idProducto, which callers supply. Prices are whole numbers
 * here because valor is an int, unlike the decimal valor of cls_productos_proveedor.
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
    public class cls_productos   
    {
        [PrimaryKey]
        public int idProducto { get; set; }
        public string nombre { get; set; }
        public string marca { get; set; }
        public string nombreCategoria { get; set; }
        public string nombreUnidad { get; set; }
        public int cantidad { get; set; }
        public int idCategoria { get; set; }
        public int valor { get; set; }
        public string descripcion { get; set; }
        public int carrito { get; set; }
        
    }
}
