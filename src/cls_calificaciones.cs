/*
 * SQLite-net mapped rating; idcalificacion is the key, and callers set it because it is not
 * auto-assigned.
 */
using SQLite;


namespace solnoTra
{
    public class cls_calificaciones
    {
        [PrimaryKey]
        public int idcalificacion { get; set; }
        public float calificacion { get; set; }
        public string comentario { get; set; }
        public string fecha { get; set; }
    }
}
