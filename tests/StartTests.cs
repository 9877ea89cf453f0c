/*
 * Launches the app through the test host and checks what start-up leaves behind. With a working
 * back end, the local SQLite database gets every expected table and the store and supplier lists
 * are downloaded. With networking off, the launcher shows the no-internet toast and closes. With
 * IPSERVIDOR pointed at a loopback port where no back end answers, the launcher stays open and
 * reports that the stores were not downloaded.
 */
using AndroidHost;
using SQLite;
using Xunit;

namespace solnoTra.Tests;

public class StartTests : AppTest
{
    public StartTests(AppFixture app) : base(app)
    {
    }

    [Fact]
    public void LaunchCreatesTheDatabaseAndDownloadsStoresAndSuppliers()
    {
        Launch();
        // The path has to match the file the app writes. SQLite creates a missing file on open, so
        // a wrong path gives an empty database and every Contains below fails.
        var db = new SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db"));
        var tables = db.Query<Tabla>("SELECT name FROM sqlite_master WHERE type = 'table'").Select(t => t.name).ToList();
        foreach (var t in new[] { "cls_ventas", "cls_clientes", "cls_tienda_activa", "cls_tiendas", "cls_token", "cls_calificaciones", "cls_categorias",
                     "cls_productos", "cls_perfil", "cls_proveedores", "cls_vendedor", "cls_categorias_proveedor", "cls_productos_proveedor", "cls_pedido_guardado", "cls_errores" })
            Assert.Contains(t, tables);
        var carrito = new md_carrito();
        // The downloads finish after Launch returns, so the test polls until both suppliers are
        // stored before it counts the nine businesses.
        Until(() => carrito.getProveedores().Count == 2);
        Assert.Equal(9, carrito.getListaNegocios().Count);

        Do("back");
        Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        Assert.Equal("Tiendas", Text("btnTienda"));
        View<Android.Widget.ImageButton>("imgb_Proveedores");
    }

    [Fact]
    public void WithoutNetworkTheLauncherSaysSoAndCloses()
    {
        Do("network off");
        Do("start categoriaPrincipalNegocios");
        Until(() => Device.Top == null);
        Assert.Equal(Device.GetString(Resource.String.error_description_no_internet), LastToast());
    }

    [Fact]
    public void WithNoBackEndTheLauncherStaysAndSaysTheStoresWereNotDownloaded()
    {
        var server = Environment.GetEnvironmentVariable("IPSERVIDOR");
        try
        {
            // This is set before the activity starts so the launcher reads this address. The
            // finally block puts the previous value back so later tests reach the real server.
            Environment.SetEnvironmentVariable("IPSERVIDOR", "http://127.0.0.1:9");
            Do("start categoriaPrincipalNegocios");
            Until(() => LastToast() == Device.GetString(Resource.String.error_description_no_descargo));
            Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        }
        finally
        {
            Environment.SetEnvironmentVariable("IPSERVIDOR", server);
        }
    }

    /// <summary>
    /// This is the row type for the sqlite_master query. The lowercase property name must match the
    /// column name for the row to be filled.
    /// </summary>
    private class Tabla
    {
        public string name { get; set; }
    }
}
