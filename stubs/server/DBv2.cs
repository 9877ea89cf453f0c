// Replacement for the app's PHP back end: the base path /solnoTraDBv2 (md_carrito.getUrlServidor):
// stores, each store db's categories and products, the active suppliers, store ratings, shopper
// orders (with the optional voice note `archivo`) and the images under /app/.
using System.Globalization;

namespace solnoTra.Server;

internal static class DBv2
{
    const string Base = "/solnoTraDBv2";

    public static void Mapear(WebApplication app)
    {
        app.MapPost(Base + "/app/controllers/ctr_tienda.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("operacion");
            return op == "getAllTienda" ? BackEnd.ComoJson(Tiendas()) : BackEnd.Desconocida(op);
        });

        app.MapPost(Base + "/app/controllers/ctr_movil.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("operacion");
            if (op != "getAllProductos") return BackEnd.Desconocida(op);
            return BackEnd.ComoJson(BackEnd.Datos.Tienda(f.Campo("db"))?.productos ?? new List<ProductoTienda>());
        });

        // This controller is asked with the field `movil`, not `operacion`.
        app.MapPost(Base + "/app/controllers/ctr_categoriaProducto.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("movil");
            if (op != "getAllCategorias") return BackEnd.Desconocida(op);
            return BackEnd.ComoJson(BackEnd.Datos.Tienda(f.Campo("db"))?.categorias ?? new List<CategoriaTienda>());
        });

        app.MapPost(Base + "/app/controllers/ctr_proveedoresSolnoTra.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("operacion");
            if (op != "getProveedoresActivos") return BackEnd.Desconocida(op);
            return BackEnd.ComoJson(BackEnd.Datos.proveedores.Where(p => p.estado == "1").ToList());
        });

        app.MapPost(Base + "/Calificaciones.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("operacion");
            return op switch
            {
                "regCalificacion" => RegistrarCalificacion(f),
                "getComentarios" => Comentarios(f),
                "getCalificacion" => CalificacionDe(f.Campo("db")),
                _ => BackEnd.Desconocida(op),
            };
        });

        app.MapPost(Base + "/pedidos.php", async (HttpContext c) =>
        {
            // A block body, so that the result is written (an expression body would bind to RequestDelegate).
            return PedidoTienda(await BackEnd.Formulario(c));
        });

        var datos = () => BackEnd.Datos;
        app.MapGet(Base + "/app/logos/{nombre}", (string nombre) => BackEnd.Imagen(datos().tiendas.Select(t => t.url), nombre));
        app.MapGet(Base + "/app/bannerApp/{nombre}", (string nombre) => BackEnd.Imagen(datos().tiendas.Select(t => t.banner), nombre));
        app.MapGet(Base + "/app/categorias/{nombre}", (string nombre) =>
            BackEnd.Imagen(datos().basesTiendas.Values.SelectMany(b => b.categorias).Select(x => x.imagen), nombre));
        app.MapGet(Base + "/app/logosproveedores/{nombre}", (string nombre) => BackEnd.Imagen(datos().proveedores.Select(p => p.logo), nombre));
    }

    /// <summary>Every store; its `calificacion` is the mean of its stored ratings (the data's value when none).</summary>
    static List<Tienda> Tiendas()
        => BackEnd.Datos.tiendas.Select(t =>
        {
            var copia = t.Copia();
            copia.calificacion = Estado.Promedio(t.idtienda) ?? t.calificacion;
            return copia;
        }).ToList();

    static Tienda TiendaDe(int? idtienda, string db)
        => BackEnd.Datos.tiendas.FirstOrDefault(t => t.idtienda == idtienda && t.db == db);

    /// <summary>Stores the rating and answers `1`; `0` for an unknown store or a rating outside 0..5.</summary>
    static IResult RegistrarCalificacion(IFormCollection f)
    {
        var tienda = TiendaDe(f.Entero("idtienda"), f.Campo("db"));
        float? nota = f.Real("calificacion");
        if (tienda == null || nota == null || nota < 0 || nota > 5) return BackEnd.Texto("0");
        lock (Estado.Cerrojo)
        {
            Estado.Calificaciones.Add(new Calificacion
            {
                idcalificacion = Estado.Calificaciones.Count + 1,
                calificacion = nota.Value,
                comentario = f.Campo("comentario") ?? "",
                fecha = BackEnd.Ahora(),
                idtienda = tienda.idtienda,
                db = tienda.db,
            });
        }
        return BackEnd.Texto("1");
    }

    /// <summary>The ratings stored for the store, as cls_calificaciones.</summary>
    static IResult Comentarios(IFormCollection f)
    {
        int? idtienda = f.Entero("idtienda");
        string db = f.Campo("db");
        lock (Estado.Cerrojo)
        {
            return BackEnd.ComoJson(Estado.Calificaciones.Where(c => c.idtienda == idtienda && c.db == db)
                .Select(c => new { c.idcalificacion, c.calificacion, c.comentario, c.fecha }).ToList());
        }
    }

    /// <summary>The store of that db with its current rating and how many ratings it holds; `0` for an unknown db.</summary>
    static IResult CalificacionDe(string db)
    {
        var tienda = BackEnd.Datos.tiendas.FirstOrDefault(t => t.db == db);
        if (tienda == null) return BackEnd.Texto("0");
        int votos;
        lock (Estado.Cerrojo) votos = Estado.Calificaciones.Count(c => c.idtienda == tienda.idtienda);
        return BackEnd.ComoJson(new { tienda.idtienda, tienda.db, calificacion = Estado.Promedio(tienda.idtienda) ?? tienda.calificacion, votos });
    }

    /// <summary>Stores every field of the shopper order and the voice note, and answers its number.</summary>
    static IResult PedidoTienda(IFormCollection f)
    {
        var pedido = new PedidoTienda { Fecha = BackEnd.Ahora() };
        foreach (var campo in f) pedido.Campos[campo.Key] = campo.Value.ToString();
        var archivo = f.Files.GetFile("archivo");
        if (archivo != null)
        {
            pedido.ArchivoNombre = archivo.FileName;
            pedido.ArchivoBytes = archivo.Length;
        }
        lock (Estado.Cerrojo)
        {
            pedido.Numero = Estado.PedidosTienda.Count + 1;
            Estado.PedidosTienda.Add(pedido);
        }
        var tienda = TiendaDe(f.Entero("idtienda"), f.Campo("db"));
        string texto = "Pedido No. " + pedido.Numero.ToString(CultureInfo.InvariantCulture) + " recibido";
        return BackEnd.Texto(tienda == null ? texto : texto + " por " + tienda.nombre);
    }
}
