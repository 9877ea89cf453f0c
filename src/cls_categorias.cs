using SQLite;// importar libreria para SQLite en el proyecto

namespace solnoTra
{
    /// <summary>
    /// SQLite-net table row for a category; idCategoria is the primary key.
    /// </summary>
    public class cls_categorias
    {
        [PrimaryKey]
        public int idCategoria { get; set; }
        public string nombreCategoria { get; set; }
        public string descripcion { get; set; }
        public int DrawableId { get; set; }
        public string imagen { get; set; }

    }
}
