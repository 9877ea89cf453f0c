// Replacement for the app's PHP back end: the base path /solnotraProveedores
// (md_carrito.getUrlServidorP): seller login, each supplier db's categories, products with stock,
// customers, visit reasons and visits (ctr_loginMovil.php), returns (ctr_devoluciones.php) and
// seller orders (pedidos.php).
using System.Globalization;
using System.Text.Json;

namespace solnoTra.Server;

internal static class Proveedores
{
    const string Base = "/solnotraProveedores";

    public static void Mapear(WebApplication app)
    {
        app.MapPost(Base + "/app/controllers/ctr_loginMovil.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string op = f.Campo("operacion");
            var b = BackEnd.Datos.Proveedor(f.Campo("db"));
            return op switch
            {
                "login" => Login(b, f.Campo("usuario"), f.Campo("clave")),
                "getAllCategorias" => BackEnd.ComoJson(b?.categorias ?? new List<CategoriaProveedor>()),
                "getAllProductos" => BackEnd.ComoJson(ConExistencia(f.Campo("db"), b?.productos)),
                "getAllProductosXCategoria" => ProductosDeCategoria(f.Campo("db"), b, f.Entero("idcategoria")),
                "getAllClientes" => BackEnd.ComoJson(b?.clientes ?? new List<Cliente>()),
                "getAllClientesPorVendedor" => BackEnd.ComoJson(b?.clientes.Where(x => x.idvendedor == f.Entero("idvendedor")).ToList() ?? new List<Cliente>()),
                "getAllMotivos" => BackEnd.ComoJson(b?.motivos ?? new List<Motivo>()),
                "registrarVisita" => RegistrarVisita(f, b),
                _ => BackEnd.Desconocida(op),
            };
        });

        app.MapPost(Base + "/app/controllers/ctr_devoluciones.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            string cedula = f.Campo("cedula")?.Trim(), fecha = f.Campo("fecha")?.Trim();
            var lista = BackEnd.Datos.Proveedor(f.Campo("db"))?.devoluciones
                .Where(d => !string.IsNullOrEmpty(cedula) && d.cedula == cedula && d.fecha == fecha).ToList();
            return BackEnd.ComoJson(lista ?? new List<Devolucion>());
        });

        app.MapPost(Base + "/pedidos.php", async (HttpContext c) =>
        {
            // A block body, so that the result is written (an expression body would bind to RequestDelegate).
            return PedidoVendedor(await BackEnd.Formulario(c));
        });
    }

    /// <summary>`0` unless usuario and clave match an active seller of that db; else the seller in a one-element list.</summary>
    static IResult Login(BaseProveedor b, string usuario, string clave)
    {
        var v = b?.vendedores.FirstOrDefault(x => x.estado == 1 && x.usuario == usuario?.Trim() && x.clave == clave);
        return v == null ? BackEnd.Texto("0") : BackEnd.ComoJson(new[] { v });
    }

    /// <summary>Copies of the products whose `invinicial` is the current stock.</summary>
    static List<ProductoProveedor> ConExistencia(string db, IEnumerable<ProductoProveedor> productos)
        => (productos ?? Enumerable.Empty<ProductoProveedor>()).Select(p =>
        {
            var copia = p.Copia();
            copia.invinicial = Estado.Existencia(db, p.codins);
            return copia;
        }).ToList();

    /// <summary>
    /// The category's products with current stock. `1` (which makes the phone drop its supplier
    /// products) only when the db or the category is unknown; an empty known category is `[]`.
    /// </summary>
    static IResult ProductosDeCategoria(string db, BaseProveedor b, int? idcategoria)
    {
        if (b == null || !b.categorias.Any(x => x.idcategoria == idcategoria)) return BackEnd.Texto("1");
        return BackEnd.ComoJson(ConExistencia(db, b.productos.Where(p => p.idcategoria == idcategoria)));
    }

    /// <summary>Stores the visit and answers `1`; `0` when the nit is no customer of that db or the reason is unknown.</summary>
    static IResult RegistrarVisita(IFormCollection f, BaseProveedor b)
    {
        string nit = f.Campo("nit")?.Trim();
        int? idmotivo = f.Entero("idmotivo");
        var motivo = b?.motivos.FirstOrDefault(m => m.idmotivo == idmotivo);
        if (motivo == null || string.IsNullOrEmpty(nit) || !b.clientes.Any(x => x.nit == nit)) return BackEnd.Texto("0");
        lock (Estado.Cerrojo)
        {
            Estado.Visitas.Add(new Visita
            {
                Db = f.Campo("db"), Cedula = f.Campo("cedula"), Nit = nit,
                IdMotivo = motivo.idmotivo, Motivo = motivo.motivo, Fecha = BackEnd.Ahora(),
            });
        }
        return BackEnd.Texto("1");
    }

    /// <summary>
    /// The seller order: `10` bad header (no seller cedula or db, or the cedula is no seller of that
    /// db), `11` bad details (Objson is not a non-empty JSON list of this supplier's products with a
    /// positive `carrito`), `0` empty or unknown customer nit; else it is stored and the answer is `1`.
    /// </summary>
    static IResult PedidoVendedor(IFormCollection f)
    {
        string db = f.Campo("db")?.Trim(), cedula = f.Campo("cedula")?.Trim(), nit = f.Campo("nit")?.Trim();
        var b = BackEnd.Datos.Proveedor(db);
        var vendedor = b?.vendedores.FirstOrDefault(v => !string.IsNullOrEmpty(cedula) && v.cedula == cedula);
        if (vendedor == null) return BackEnd.Texto("10");

        var detalles = Detalles(b, f.Campo("Objson"));
        if (detalles == null) return BackEnd.Texto("11");

        var cliente = string.IsNullOrEmpty(nit) ? null : b.clientes.FirstOrDefault(x => x.nit == nit);
        if (cliente == null) return BackEnd.Texto("0");

        lock (Estado.Cerrojo)
        {
            Estado.PedidosVendedor.Add(new PedidoVendedor
            {
                Numero = Estado.PedidosVendedor.Count + 1, Fecha = BackEnd.Ahora(),
                Db = db, Cedula = cedula, IdVendedor = vendedor.idvendedor,
                Nit = nit, Cliente = cliente.nombre, Nota = f.Campo("nota"), ValorTotal = f.Campo("valorTotal"),
                Latitud = f.Campo("latitud"), Longitud = f.Campo("longitud"),
                Objson = f.Campo("Objson"), Detalles = detalles,
            });
        }
        return BackEnd.Texto("1");
    }

    /// <summary>The order lines of Objson (the phone's cart: cls_productos_proveedor rows), or null when bad.</summary>
    static List<DetallePedido> Detalles(BaseProveedor b, string objson)
    {
        if (string.IsNullOrWhiteSpace(objson)) return null;
        try
        {
            using var doc = JsonDocument.Parse(objson);
            if (doc.RootElement.ValueKind != JsonValueKind.Array) return null;
            var lista = new List<DetallePedido>();
            foreach (var e in doc.RootElement.EnumerateArray())
            {
                if (e.ValueKind != JsonValueKind.Object) return null;
                int? id = Entero(e, "idproducto");
                string codins = e.TryGetProperty("codins", out var c) && c.ValueKind == JsonValueKind.String ? c.GetString() : null;
                var p = b.productos.FirstOrDefault(x => (id != null && x.idproducto == id) || (id == null && codins != null && x.codins == codins));
                int cantidad = Entero(e, "carrito") ?? 0;
                if (p == null || cantidad <= 0) return null;
                lista.Add(new DetallePedido { IdProducto = p.idproducto, Codins = p.codins, Nombre = p.nombre, Cantidad = cantidad, Valor = p.valor });
            }
            return lista.Count == 0 ? null : lista;
        }
        catch (JsonException)
        {
            return null;
        }
    }

    static int? Entero(JsonElement e, string nombre)
    {
        if (!e.TryGetProperty(nombre, out var v)) return null;
        if (v.ValueKind == JsonValueKind.Number && v.TryGetInt32(out int n)) return n;
        if (v.ValueKind == JsonValueKind.String && int.TryParse(v.GetString(), NumberStyles.Integer, CultureInfo.InvariantCulture, out n)) return n;
        return null;
    }
}
