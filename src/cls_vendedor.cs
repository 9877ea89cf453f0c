/*
 * SQLite-net mapped vendor whose local idusuario is assigned by the database, separate from
 * idvendedor. ListaClientes posts the cedula of the vendor returned by carrito.getVendedor() with
 * each order.
 */
using SQLite;


namespace solnoTra
{
    public class cls_vendedor
    {
        [PrimaryKey, AutoIncrement]
        public int idusuario { get; set; }
        public int idvendedor { get; set; }
        public string usuario { get; set; }
        public string clave { get; set; }
        public string cedula { get; set; }
        public string nombre { get; set; }
        public string apellidos { get; set; }
        public string direccion { get; set; }
        public string ciudad { get; set; }
        public string telefono { get; set; }
        public string correo { get; set; }
        public int estado { get; set; }
        public int idproveedor { get; set; }
    }
}
