/*
 * SQLite-net mapped profile with contact details; the database assigns idPerfil on insert, so
 * callers need not set it.
 */
using SQLite;

namespace solnoTra
{
    public class cls_perfil 
    {
        [PrimaryKey,AutoIncrement]
        public int idPerfil { get; set; } 
        public string direccion { get; set; } 
        public string telefono { get; set; } 
        public string masInfo { get; set; } 
        public string responsable { get; set; } 
    }
}
