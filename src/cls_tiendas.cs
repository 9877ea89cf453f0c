/*
 * SQLite-net mapped store record keyed by idtienda, which callers supply rather than the database.
 * It mixes text, integer, float and DateTime columns; opening and closing hours are full DateTime
 * values, not time-of-day fields.
 */
using System;
using SQLite;


namespace solnoTra
{
     public class cls_tiendas
    {
        [PrimaryKey]
        public int idtienda { get; set; }
        public string nit { get; set; }
        public string nombre { get; set; }
        public int iddepartamento { get; set; }
        public string nombremunicipio { get; set; }
        public int idmunicipio { get; set; }
        public string idbarrio { get; set; }
        public string nombrebarrios { get; set; }
        public string direccion { get; set; }
        public string telefonos { get; set; }
        public string celulares { get; set; }
        public string slogan { get; set; }
        public string encargado { get; set; }
        public DateTime horapertura { get; set; }
        public DateTime horacierre { get; set; }
        public string valordomicilio { get; set; }
        public int estado { get; set; }
        public DateTime fecha { get; set; }
        public string tabla { get; set; }
        public string url { get; set; }
        public int abierta { get; set; }
        public string db { get; set; } //base de datos para manejar la tienda como sistema local
        /// <summary>
        /// Coordinates are stored as text, matching how ListaClientes sends positions as strings.
        /// </summary>
        public string latitud { get; set; }
        public string longitud { get; set; }
        public int idtiposnegocio { get; set; }
        public string banner { get; set; }
        /// <summary>
        /// A float, the same type as cls_calificaciones.calificacion.
        /// </summary>
        public float calificacion { get; set; }
    }
}
