/*
 * SQLite-net mapped token row; the database assigns id on insert.
 */
using SQLite;


namespace solnoTra
{
    public class cls_token
    {
        [PrimaryKey, AutoIncrement]
        public int id { get; set; }
        public string token { get; set; }
    }
}
