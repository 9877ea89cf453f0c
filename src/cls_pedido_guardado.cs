/*
 * Same columns as cls_productos, mapped to a table of its own. idProducto is the primary key
 * without auto-increment, so each product can appear only once and callers supply the id.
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
    public class cls_pedido_guardado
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
