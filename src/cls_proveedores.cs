/*
 * SQLite-net mapped supplier keyed by idproveedorsolnotra, which callers supply. ListaClientes
 * posts the db value of the supplier returned by getProveedorActivo with each order, and activo is
 * kept as an int.
 */
using SQLite;


namespace solnoTra
{
    public class cls_proveedores 
    {
        [PrimaryKey]
        public int idproveedorsolnotra { get; set; }
        public string nit { get; set; }
        public string empresa { get; set; }
        public string contacto { get; set; }
        public string direccion { get; set; }
        public string ciudad { get; set; }
        public string telefono { get; set; }
        public string logo { get; set; }
        public string estado { get; set; }
        public string fechacreacion { get; set; }
        public string correo { get; set; }
        public string db { get; set; }
        public int activo { get; set; }
    }
}
