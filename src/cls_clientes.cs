/*
 * SQLite-net mapped client keyed by idcliente, which callers set. ListaClientes shows nit and
 * contacto in its send dialog and stores nombre in the sale it records.
 */
using SQLite;


namespace solnoTra
{
    public class cls_clientes 
    { 
        [PrimaryKey]
		public int idcliente { get; set; }
		public string nit { get; set; }
		public string nombre { get; set; }
		public string contacto { get; set; }
		public string ciudad { get; set; }
		public string barrio { get; set; }
		public string direccion { get; set; }
		public string telefono { get; set; }
		public string correo { get; set; }
		public string estado { get; set; }
		public string fechasistema { get; set; }
		public int idvendedor { get; set; }
		public string vendedor { get; set; }
    }
}
