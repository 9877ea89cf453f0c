/*
 * SQLite-net mapped row pairing a store id with its db name.
 */
using SQLite;


namespace solnoTra
{
    public class cls_tienda_activa
    {
        [PrimaryKey]
        public int idtienda { get; set; }
        public string db { get; set; }
    }
}
