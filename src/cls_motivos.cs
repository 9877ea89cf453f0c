/*
 * Plain data holder with an integer id, motivo and descripcion texts, and an integer estado.
 */
namespace solnoTra
{
    public class cls_motivos
    {       
        public int idmotivo { get; set; }
        public string motivo { get; set; }
        public string descripcion { get; set; }
        public int estado { get; set; }
    }
}
