/*
 * SQLite-net mapped error code and message; the database assigns idError on insert.
 */
using SQLite;


namespace solnoTra
{
    public class cls_errores
    {
        [PrimaryKey, AutoIncrement]
        public int idError { get; set; }  
        public int codigo { get; set; }
        public string mensaje { get; set; }
    }
}
