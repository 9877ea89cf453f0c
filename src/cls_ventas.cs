using System;
using SQLite;


namespace solnoTra
{
    /// <summary>
    /// One row per order the server accepted; the day's count and total are read by fecha.
    /// </summary>
    public class cls_ventas
    {
        [PrimaryKey, AutoIncrement]
        public int idventa { get; set; }
        public string nit { get; set; }
        public string cliente { get; set; }
        public Decimal total { get; set; }
        /// <summary>
        /// Stored as DateTime.ToString("d"), the same text countVentas and getGranTotal compare with.
        /// </summary>
        public string fecha { get; set; }
        public int estado { get; set; }
    }
}
