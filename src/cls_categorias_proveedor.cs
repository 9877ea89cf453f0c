/*
 * SQLite-net mapped category; callers set idcategoria, the primary key, so repeated ids collide.
 */
using SQLite;



namespace solnoTra
{
    public class cls_categorias_proveedor 
    {
        [PrimaryKey]
     
        public int idcategoria { get; set; }  
        public string nombrecategoria  { get; set; }
        public string descripcion { get; set; }
    }
}
