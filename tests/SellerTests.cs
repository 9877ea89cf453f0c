/*
 * Drives the seller side of the app end to end by sending text commands through Do and polling
 * with Until, then checks screens, list rows, the local SQLite file tienda.db and what the test
 * server recorded in Estado. The helpers build on each other: AbrirProveedores empties the stored
 * suppliers and launches, SesionElSol then signs in as an El Sol seller and waits for the
 * background loads, and CarritoConArroz adds rice to that session's cart and opens the cart. A
 * shared md_carrito reads the app's local data directly, so assertions can compare what the screen
 * shows with what was stored. Some tests point the app at a closed port or a one-shot fake
 * listener to force the connection and unexpected-answer dialogs.
 */
using System.Globalization;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Android.Views;
using Android.Widget;
using AndroidHost;
using SQLite;
using solnoTra.Server;
using Xunit;

namespace solnoTra.Tests;

/// <summary>The seller side: suppliers, login, supplier catalogue, cart, customer and order, session menu.</summary>
public class SellerTests : AppTest
{
    /// <summary>
    /// Expected prices are formatted with es-CO so they match the app's text; passing false ignores
    /// user overrides, so the format does not depend on the machine's settings.
    /// </summary>
    static readonly NumberFormatInfo Nfi = new CultureInfo("es-CO", false).NumberFormat;
    /// <summary>
    /// xUnit creates a new class instance for each test, so every test gets its own md_carrito over
    /// the same local database.
    /// </summary>
    readonly md_carrito carrito = new md_carrito();

    public SellerTests(AppFixture app) : base(app)
    {
    }

    /// <summary>
    /// Opens a new connection on every call, and callers dispose it with using; the path is
    /// HOME/Documents/tienda.db, and Path.Combine throws if HOME is unset.
    /// </summary>
    static SQLiteConnection Db() => new(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db"));

    /// <summary>Launches with the suppliers freshly downloaded and nobody signed in, then opens the supplier list.</summary>
    void AbrirProveedores()
    {
        using (var db = Db())
        {
            // CreateTable comes first so that DeleteAll also works on a fresh database where the
            // table does not exist yet.
            db.CreateTable<cls_proveedores>();
            db.DeleteAll<cls_proveedores>();
        }
        Launch();
        // With the table emptied, launching downloads the suppliers again, and the test waits
        // until both are stored.
        Until(() => carrito.getProveedores().Count == 2);
        // Without this, a seller left signed in by an earlier test would make the supplier row
        // skip the login screen, as the first test shows.
        carrito.cerrarSession();
        Do("menu buscarProveedor");
        Assert.IsType<ListaProveedores>(Device.Top);
    }

    static void Entrar(int fila, string usuario, string clave)
    {
        // Row 0 is Distribuidora El Sol and row 1 is Comercializadora Andina; this method does not
        // wait, so callers wait for whatever screen or dialog they expect.
        Do($"row lvProveedores {fila}");
        Do("type txtUsuario " + usuario);
        Do("type txtClave " + clave);
        Do("click btnEntrar");
    }

    /// <summary>Signs in to El Sol and waits for what login loads in the background.</summary>
    void SesionElSol(string usuario = "jperez", string clave = "1234")
    {
        AbrirProveedores();
        Entrar(0, usuario, clave);
        // Reaching the categories screen is not enough, because login loads category 1's products
        // and the seller's customers in the background; the test waits for all three.
        Until(() => Device.Top is ListaCategoriasProveedor && carrito.getProductosPCategorias(1).Count == 2 && carrito.getAllClientesProveedor().Count > 0);
    }

    /// <summary>
    /// Resolves the view id by name through Device.Id with the "Id" type, then looks it up inside
    /// the rendered row.
    /// </summary>
    static T EnFila<T>(string lista, int pos, string id) where T : View => EnFila<T>(lista, pos, Device.Id("Id", id));

    static T EnFila<T>(string lista, int pos, int id) where T : View => View<ListView>(lista).Rows[pos].FindViewById<T>(id);

    static int Filas(string lista) => View<ListView>(lista).Rows.Count;

    /// <summary>
    /// The nits are sorted so that comparisons ignore the order in which the app stores customers.
    /// </summary>
    static string[] Nits(IEnumerable<cls_clientes> clientes) => clientes.Select(c => c.nit).OrderBy(n => n).ToArray();

    /// <summary>
    /// A product missing from the cart reads as 0, so "removed" and "zero units" look the same to
    /// the tests.
    /// </summary>
    int EnCarrito(int idproducto) => carrito.getListaCarritoP().FirstOrDefault(p => p.idproducto == idproducto)?.carrito ?? 0;

    /// <summary>El Sol's cart with `n` bags of rice (idproducto 1001), at the cart screen.</summary>
    void CarritoConArroz(int n)
    {
        SesionElSol();
        Do("row lvCategorias 0");
        Until(() => Device.Top is ListaProductosProveedor);
        // Row 1 of the first category is rice (idproducto 1001); each btnMas press adds one bag.
        for (int i = 0; i < n; i++)
            Do("row lvProductos 1 btnMas");
        Do("click btnCarritoFooter");
        Assert.IsType<detalles_carrito_proveedor>(Device.Top);
    }

    static string PuertoCerrado()
    {
        // Port 0 lets the OS choose a free port; stopping the listener leaves nothing listening
        // there, so requests to that address fail to connect.
        var l = new TcpListener(IPAddress.Loopback, 0);
        l.Start();
        int puerto = ((IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return "http://127.0.0.1:" + puerto;
    }

    static int Pedidos()
    {
        // The server records orders on another thread, so the count is read under Estado.Cerrojo.
        lock (Estado.Cerrojo) return Estado.PedidosVendedor.Count;
    }

    [Fact]
    public void SupplierListOpensLoginUnlessItsSellerIsSignedIn()
    {
        AbrirProveedores();
        Assert.Equal(2, Filas("lvProveedores"));
        Assert.Equal("Distribuidora El Sol", EnFila<TextView>("lvProveedores", 0, "txtNombreItem").Text);
        Assert.Equal("6014567802", EnFila<TextView>("lvProveedores", 1, "txtServicios").Text);
        Assert.Equal("Autopista Sur # 60-12", EnFila<TextView>("lvProveedores", 1, "txtDetalle").Text);
        Assert.Equal("Bogota", EnFila<TextView>("lvProveedores", 1, "txtDireccion").Text);

        // With no session, a supplier row opens login with that supplier's name as the title; back
        // returns to the list.
        Do("row lvProveedores 1");
        var login = Assert.IsType<login>(Device.Top);
        Assert.Equal("Comercializadora Andina", login.SupportActionBar.Title);
        Do("back");

        Entrar(0, "jperez", "1234");
        Until(() => Device.Top is ListaCategoriasProveedor);
        Do("back");
        // Once jperez is signed in to row 0, choosing the same supplier again goes straight to its
        // categories, and the supplier list has left the back stack.
        Do("row lvProveedores 0");
        Until(() => Device.Top is ListaCategoriasProveedor);
        Assert.DoesNotContain(Device.Stack.ToArray(), a => a is ListaProveedores);
        Assert.Equal(28, carrito.getProveedorActivo().idproveedorsolnotra);

        // Another supplier still asks for login; ListaTiendas' menu opens the same list.
        Do("start ListaTiendas");
        Do("menu imgb_Proveedores");
        Do("row lvProveedores 1");
        Assert.IsType<login>(Device.Top);
    }

    [Fact]
    public void LoginStoresTheSellerAndLoadsCatalogueAndOwnCustomers()
    {
        // The login steps run inside FueraDelHiloUi with the login controller's path; the waits
        // and checks follow after it.
        FueraDelHiloUi("/solnotraProveedores/app/controllers/ctr_loginMovil.php", () =>
        {
            AbrirProveedores();
            Entrar(0, "jperez", "1234");
        });
        Until(() => Device.Top is ListaCategoriasProveedor && carrito.getProductosPCategorias(1).Count == 2 && carrito.getAllClientesProveedor().Count > 0);
        // RunUntilQuiet lets the rest of the background work finish before the stored sellers are
        // counted, so exactly one row means the seller was saved once.
        Device.RunUntilQuiet();
        using (var db = Db()) Assert.Equal(1, db.Table<cls_vendedor>().Count());
        Assert.DoesNotContain(Device.Stack.ToArray(), a => a is login);
        var vendedor = carrito.getVendedor();
        Assert.Equal("80123456", vendedor.cedula);
        Assert.Equal(28, vendedor.idproveedor);
        Assert.Equal(28, carrito.getProveedorActivo().idproveedorsolnotra);
        Assert.Equal(new[] { "Abarrotes", "Aseo", "Bebidas" }, carrito.getAllCategoriasProveedor().Select(c => c.nombrecategoria));
        Assert.Equal(3, Filas("lvCategorias"));
        Assert.Equal(new[] { "800111222", "800333444" }, Nits(carrito.getAllClientesProveedor()));
    }

    [Fact]
    public void CustomersFollowTheSupplierAndTheLastSignInIsTheActiveSupplier()
    {
        // A second El Sol seller gets only one customer, different from jperez's two, so the
        // customer list depends on who signs in.
        SesionElSol("mlopez", "abcd");
        Assert.Equal(new[] { "800555666" }, Nits(carrito.getAllClientesProveedor()));

        // Signing out and into another supplier in the same run switches the active supplier.
        Do("menu menu_cerrar_session");
        Entrar(1, "crodriguez", "andina1");
        // Waits for the count to change to 2, because the previous session's customer data can
        // still be read until the new load lands.
        Until(() => Device.Top is ListaCategoriasProveedor && carrito.getAllClientesProveedor().Count == 2);
        Assert.Equal(31, carrito.getProveedorActivo().idproveedorsolnotra);
        Assert.Equal(new[] { "900555001", "900555002" }, Nits(carrito.getAllClientesProveedor()));

        Do("menu menu_cerrar_session");
        Entrar(0, "jperez", "1234");
        Until(() => Device.Top is ListaCategoriasProveedor && carrito.getAllClientesProveedor().Count == 2);
        Assert.Equal(28, carrito.getProveedorActivo().idproveedorsolnotra);
        Assert.Equal(new[] { "800111222", "800333444" }, Nits(carrito.getAllClientesProveedor()));
    }

    [Fact]
    public void LoginShowsBadCredentialsAndConnectionDialogs()
    {
        AbrirProveedores();
        Entrar(0, "jperez", "mala");
        // Login is answered asynchronously, so the dialog is polled for; a bad password stores no
        // seller.
        Until(() => Dialog() != null);
        Assert.StartsWith("Usuario o Clave incorrectos", Dialog().Message);
        Assert.Null(carrito.getVendedor());
        Do("dialog positive");
        // Back leaves login so that Entrar can choose the supplier row again.
        Do("back");

        // Only this login attempt uses the closed port, so it ends in the connection dialog and
        // the app stays on login.
        ConServidor(PuertoCerrado(), () => Entrar(0, "jperez", "1234"));
        Until(() => Dialog() != null);
        Assert.StartsWith("Se presentó un problema de conexión", Dialog().Message);
        Assert.IsType<login>(Device.Top);
    }

    [Fact]
    public void CategoryShowsServerStockPricesDiscountsSearchAndFooter()
    {
        SesionElSol();
        // Local stock is zeroed so that the "Disponible" text must come from the server's stock
        // for SOL-ACE-1000, not from invinicial.
        using (var db = Db()) db.Execute("UPDATE cls_productos_proveedor SET invinicial = ?", 0);
        Do("row lvCategorias 0");
        Until(() => Device.Top is ListaProductosProveedor);
        Assert.Equal("Aceite Vegetal Premier", EnFila<TextView>("lvProductos", 0, "p_nombre").Text);
        Assert.Equal("1000 ml", EnFila<TextView>("lvProductos", 0, "p_cantidad").Text);
        // The oil's price of 7650 is 8500 less 10%: 8500 × 0.9 = 7650.
        Assert.Equal(7650m.ToString("N", Nfi), EnFila<TextView>("lvProductos", 0, "p_valor").Text);
        Assert.Equal("Disponible : " + Estado.Existencia("prov_elsol", "SOL-ACE-1000"), EnFila<TextView>("lvProductos", 0, "p_descripcion").Text);
        Assert.Equal(8500m.ToString("N", Nfi), EnFila<TextView>("lvProductos", 0, "p_descuentoNormal").Text);
        Assert.Equal(10m.ToString("N", Nfi) + "%", EnFila<TextView>("lvProductos", 0, "p_descuento").Text);
        Assert.Equal(ViewStates.Visible, EnFila<LinearLayout>("lvProductos", 0, "elementDescuento").Visibility);
        // Rice has no discount, so its discount block is Invisible, which still keeps its space in
        // the row.
        Assert.Equal(ViewStates.Invisible, EnFila<LinearLayout>("lvProductos", 1, "elementDescuento").Visibility);

        Do("click btnCarritoFooter");
        Assert.Equal("No hay productos en el Carrito", Dialog().Message);
        Do("dialog positive");

        Do("search arr");
        Until(() => Filas("lvProductos") == 1);
        Assert.Equal("Arroz Blanco Diana", EnFila<TextView>("lvProductos", 0, "p_nombre").Text);
        Do("row lvProductos 0 btnMas");
        Do("row lvProductos 0 btnMas");
        // txtCantidad counts distinct products (1), while the total counts units: 2 × 2100.5 =
        // 4201.
        Assert.Equal("1", Text("txtCantidad"));
        Assert.Equal((2100.5m * 2).ToString("N", Nfi), Text("txtValorTotal"));
        Assert.Equal(2, EnCarrito(1001));

        Do("click btnCarritoFooter");
        Assert.IsType<detalles_carrito_proveedor>(Device.Top);
    }

    [Fact]
    public void QuantityStaysWithinStock()
    {
        SesionElSol();
        Do("row lvCategorias 1");
        Until(() => Device.Top is ListaProductosProveedor);
        int stock = Estado.Existencia("prov_elsol", "SOL-JAB-1000");
        Assert.True(stock > 0);
        // The loop presses stock + 1 times, so the last press must be refused and the box stays at
        // the stock.
        for (int i = 0; i <= stock; i++)
            Do("row lvProductos 0 btnMas");
        Assert.Equal(stock.ToString(), EnFila<EditText>("lvProductos", 0, "txtNumero").Text);
        Assert.Equal(stock, EnCarrito(1003));
        // Again one more press than the stock, so the count ends at 0 and never goes negative.
        for (int i = 0; i <= stock; i++)
            Do("row lvProductos 0 btnMenos");
        Assert.Equal("0", EnFila<EditText>("lvProductos", 0, "txtNumero").Text);
        Assert.Equal(0, EnCarrito(1003));

        Do("type txtNumero " + stock);
        Assert.Equal(stock, EnCarrito(1003));
        Assert.Equal("1", Text("txtCantidad"));
        // Typing one more than the stock removes the product from the cart entirely and toasts the
        // "requested quantity too large" message.
        Do("type txtNumero " + (stock + 1));
        Assert.Equal(0, EnCarrito(1003));
        Assert.Equal("0", Text("txtCantidad"));
        Assert.StartsWith("LA CANTIDAD SOLICITADA ES MAYOR", LastToast());

        // A cleared box counts as 0.
        Do("type txtNumero");
        Do("row lvProductos 0 btnMas");
        Assert.Equal("1", EnFila<EditText>("lvProductos", 0, "txtNumero").Text);
        Assert.Equal(1, EnCarrito(1003));
    }

    [Fact]
    public void CartListsLinesRemovesThemAndGoesToCustomers()
    {
        CarritoConArroz(2);
        // Back to the product list, where row 0 is the oil, to add a second line.
        Do("back");
        Do("row lvProductos 0 btnMas");
        Do("click btnCarritoFooter");
        Assert.Equal(2, Filas("lvDetallesCarrito"));
        // Oil plus two bags of rice: 7650 + 2 × 2100.5 = 11851.
        Assert.Equal("$ " + (2100.5m * 2 + 7650m).ToString("N", Nfi), Text("txtValorTotal"));
        // The row is found by name because the order of the cart lines is not fixed.
        int aceite = Enumerable.Range(0, 2).First(i => EnFila<TextView>("lvDetallesCarrito", i, "p_l_nombre").Text.StartsWith("Aceite"));
        Assert.Equal("1000 ml, Cantidad: 1", EnFila<TextView>("lvDetallesCarrito", aceite, "p_l_cantidad").Text);
        Assert.Equal("Valor Uni: " + 7650m.ToString("N", Nfi), EnFila<TextView>("lvDetallesCarrito", aceite, "u_valorunidad").Text);

        Do($"row lvDetallesCarrito {aceite} btnEliminarProducto");
        Assert.Equal(1, Filas("lvDetallesCarrito"));
        Assert.Equal((2100.5m * 2).ToString("N", Nfi), EnFila<TextView>("lvDetallesCarrito", 0, "p_l_valor").Text);
        Assert.Equal((2100.5m * 2).ToString("C", Nfi), Text("txtValorTotal"));
        Assert.Equal(0, EnCarrito(1002));

        Do("click btnComprar");
        var clientes = Assert.IsType<ListaClientes>(Device.Top);
        // The customers screen receives the cart total as the valorTotal string extra.
        Assert.Equal((2100.5m * 2).ToString("C", Nfi), clientes.Intent.GetStringExtra("valorTotal"));
        Do("back");
        // Once the last line is removed, btnComprar keeps the user on the cart and shows the
        // empty-cart dialog.
        Do("row lvDetallesCarrito 0 btnEliminarProducto");
        Do("click btnComprar");
        Assert.IsType<detalles_carrito_proveedor>(Device.Top);
        Assert.Equal("No hay productos en el Carrito", Dialog().Message);
    }

    [Fact]
    public void OrderIsSentRecordedAndTheCartEmptied()
    {
        // The day's sales count starts at 0, so the confirmation screen must read 1.
        carrito.countReset();
        CarritoConArroz(3);
        int antes = Pedidos();
        // The GPS fix set here is what the order carries as Latitud and Longitud, as strings in
        // the current culture.
        Do("gps 4.65 -74.05");
        Do("click btnComprar");
        Assert.Equal(2, Filas("MyView"));
        Do("search san");
        Until(() => Filas("MyView") == 1);
        Assert.Equal("Minimercado San Jose", EnFila<TextView>("MyView", 0, Android.Resource.Id.Text1).Text);
        Do("row MyView 0");
        Assert.Equal("800333444", Text("txtCC"));
        Assert.Equal("Jorge Beltran", Text("txtNombres"));
        Do("type txtNota Entregar en la tarde");
        // The confirm button sends the order, and it is wrapped in FueraDelHiloUi together with
        // the orders endpoint path.
        FueraDelHiloUi("/solnotraProveedores/pedidos.php", () => Do("dialog positive"));
        Until(() => Device.Top is pedidoOkProveedor);

        PedidoVendedor p;
        lock (Estado.Cerrojo) p = Estado.PedidosVendedor.Last();
        Assert.Equal(antes + 1, Pedidos());
        Assert.Equal(("prov_elsol", "80123456", "800333444", "Entregar en la tarde"), (p.Db, p.Cedula, p.Nit, p.Nota));
        Assert.Equal((4.65.ToString(), (-74.05).ToString()), (p.Latitud, p.Longitud));
        Assert.Equal(1001, Assert.Single(p.Detalles).IdProducto);
        Assert.Equal(3, p.Detalles[0].Cantidad);
        // After a successful send the cart is empty and one sale has been counted.
        Assert.Empty(carrito.getListaCarritoP());
        Assert.Equal(1, carrito.countVentas());
        Assert.Equal("NUM. VENTAS HOY: 1", Text("newtext"));

        Do("click btnContinuar2");
        Assert.IsType<ListaCategoriasProveedor>(Device.Top);
        Assert.Equal("0", Text("txtCantidad"));
    }

    [Fact]
    public void RejectedOrdersShowTheirDialogsAndKeepTheCart()
    {
        CarritoConArroz(1);
        int antes = Pedidos();
        Do("click btnComprar");
        // Selects the first customer, confirms, waits for the expected message, dismisses it, and
        // checks that the single bag of rice is still in the cart.
        void Enviar(string mensaje)
        {
            Do("row MyView 0");
            Do("dialog positive");
            Until(() => Dialog()?.Message?.Contains(mensaje) == true);
            Do("dialog positive");
            Assert.Equal(1, EnCarrito(1001));
        }

        Do("row MyView 0");
        // With txtCC overwritten by 123, confirming is refused with the prompt to choose or type a
        // customer.
        Do("type txtCC 123");
        Do("dialog positive");
        Until(() => Dialog()?.Message?.Contains("Selecciona o Digite un Cliente") == true);
        Do("dialog positive");

        // A blank seller cedula makes the order header invalid; the real value is restored right
        // after, so later sends have a valid header.
        using (var db = Db()) db.Execute("UPDATE cls_vendedor SET cedula = ?", "");
        Enviar("La cabecera del pedido esta errada");
        using (var db = Db()) db.Execute("UPDATE cls_vendedor SET cedula = ?", "80123456");

        Do("network off");
        Enviar(Device.GetString(Resource.String.noRed));
        Do("network on");
        // None of the refused attempts added an order on the server.
        Assert.Equal(antes, Pedidos());

        // An empty cart sends no details.
        carrito.todoLimpioP();
        Do("start ListaClientes");
        Do("row MyView 0");
        Do("dialog positive");
        Until(() => Dialog()?.Message?.Contains("Los detalles del pedido estan errados") == true);
        Assert.Equal(antes, Pedidos());
    }

    [Fact]
    public void OtherAnswersAndAnUnreachableServerShowTheirDialogs()
    {
        var falso = new TcpListener(IPAddress.Loopback, 0);
        falso.Start();
        var atiende = Task.Run(async () =>
        {
            using var c = await falso.AcceptTcpClientAsync();
            var s = c.GetStream();
            // The 1 MiB buffer holds the whole request; the app sends the request through a single
            // connection.
            var buf = new byte[1 << 20];
            int n = 0, fin;
            string t;
            // Reads the request to the end of its form body before answering.
            do
            {
                // Reading continues until the header end is found and the body has arrived; for
                // example, headers ending at index 200 with Content-Length 30 need n ≥ 234.
                // Because fin < 0 is checked first, the length is only parsed once the headers are
                // complete.
                n += await s.ReadAsync(buf, n, buf.Length - n);
                t = Encoding.ASCII.GetString(buf, 0, n);
                fin = t.IndexOf("\r\n\r\n");
            }
            while (fin < 0 || n < fin + 4 + int.Parse(System.Text.RegularExpressions.Regex.Match(t, @"Content-Length: *(\d+)", System.Text.RegularExpressions.RegexOptions.IgnoreCase).Groups[1].Value));
            // Answers 200 with a one-character body that the app treats neither as success nor as
            // one of its known errors.
            var r = Encoding.ASCII.GetBytes("HTTP/1.1 200 OK\r\nContent-Length: 1\r\nConnection: close\r\n\r\n7");
            await s.WriteAsync(r);
        });
        try
        {
            CarritoConArroz(1);
            // Only the click that opens the customers screen runs with the fake address, yet the
            // later send still goes there, so the address in force when the screen opens is the
            // one the send uses.
            ConServidor("http://127.0.0.1:" + ((IPEndPoint)falso.LocalEndpoint).Port, () => Do("click btnComprar"));
            Do("row MyView 0");
            Do("dialog positive");
            Until(() => Dialog()?.Message?.Contains("Contacte al Administrador") == true);
            Do("dialog positive");
            Do("back");

            ConServidor(PuertoCerrado(), () => Do("click btnComprar"));
            Do("row MyView 0");
            Do("dialog positive");
            Until(() => Dialog()?.Message?.StartsWith("Se presentó un problema de conexión") == true);
            Assert.Equal(1, EnCarrito(1001));
        }
        finally
        {
            // Stopping in finally frees the listener's port even when an assertion fails.
            falso.Stop();
        }
    }

    [Fact]
    public void SessionMenuResetsTheCountAndSignsOut()
    {
        SesionElSol();
        // A sale dated today makes the counter non-zero before the reset.
        carrito.setVenta(new cls_ventas { nit = "800111222", cliente = "Tienda La Esquina", total = 1000, fecha = DateTime.Now.ToString("d"), estado = 1 });
        Assert.True(carrito.countVentas() > 0);
        Do("menu menu_countreset");
        Assert.Equal(0, carrito.countVentas());
        Assert.Equal(Device.GetString(Resource.String.carrito_limpio), LastToast());

        // Signing out goes back to the supplier list and clears the seller, categories, products
        // and customers, so the next supplier row asks for login again.
        Do("menu menu_cerrar_session");
        Assert.IsType<ListaProveedores>(Device.Top);
        Assert.Null(carrito.getVendedor());
        Assert.Empty(carrito.getAllCategoriasProveedor());
        Assert.Empty(carrito.getProductosPCategorias(1));
        Assert.Empty(carrito.getAllClientesProveedor());
        Do("row lvProveedores 0");
        Assert.IsType<login>(Device.Top);
    }

    [Fact]
    public void VisitIsRegisteredAndReturnsAreListedByDate()
    {
        SesionElSol();
        Do("menu menu_registrarvisita");
        // Visit reasons load asynchronously; the screen is ready once all four are in the spinner.
        Until(() => Device.Top is RegistrarVisita && View<Spinner>("spMotivos").Rows.Count == 4);
        Assert.Equal(2, View<Spinner>("spClientesVisita").Rows.Count);
        // Customer index 1 is 800333444, and reason index 2 is recorded as IdMotivo 3.
        Do("spinner spClientesVisita 1");
        Do("spinner spMotivos 2");
        Do("click btnRegistrarVisita");
        Until(() => Dialog()?.Title == "Visita registrada");
        Visita v;
        lock (Estado.Cerrojo) v = Estado.Visitas.Last();
        Assert.Equal(("prov_elsol", "80123456", "800333444", 3), (v.Db, v.Cedula, v.Nit, v.IdMotivo));
        Do("dialog positive");
        Do("back");

        Do("menu menu_lote");
        Assert.IsType<Devoluciones>(Device.Top);
        // The returns date defaults to today in yyyy-MM-dd; the date typed in next is the one the
        // two returns are listed under.
        Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), Text("txtFechaDevolucion"));
        Do("type txtFechaDevolucion 2026-12-01");
        Do("click btnBuscarDevoluciones");
        Until(() => Filas("lvDevoluciones") == 2);
        Assert.StartsWith("Tienda La Esquina - aceite vegetal Premier 1000 ml x 2", EnFila<TextView>("lvDevoluciones", 0, Android.Resource.Id.Text1).Text);
        Assert.StartsWith("Minimercado San Jose - arroz blanco Diana", EnFila<TextView>("lvDevoluciones", 1, Android.Resource.Id.Text1).Text);
    }
}
