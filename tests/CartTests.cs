/*
 * Drives the app end to end through its cart screen. Each test launches it and fills the cart
 * directly through md_carrito and the local tienda.db, then issues screen commands with Do and
 * checks views, toasts, dialogs and the activity stack. Orders the app sends are read back from
 * Estado.PedidosTienda, always under Estado.Cerrojo, and compared field by field. The cases are
 * listing and deleting cart lines, saving an order and reopening it from the drawer, sending with
 * a typed or a saved profile, and the failure paths, where nothing may be sent and the cart must
 * stay as it was.
 */
using System.Net;
using System.Net.Sockets;
using Android.Content;
using Android.Widget;
using AndroidHost;
using Newtonsoft.Json;
using solnoTra.Server;
using SQLite;
using Xunit;

namespace solnoTra.Tests;

/// <summary>The shopper's cart, the saved order, sending the order and its confirmation.</summary>
public class CartTests : AppTest
{
    public CartTests(AppFixture app) : base(app)
    {
    }

    /// <summary>
    /// Launches the app, makes the first open store of the "Tiendas" tab active, downloads its
    /// products and puts 2 × Pechuga ($ 9.500) and 1 × Carne molida ($ 11.000) in the cart.
    /// </summary>
    private md_carrito CarritoConProductos()
    {
        Launch();
        // This is the same database file the app writes under HOME, so rows inserted by the test
        // are the ones the screens read back.
        var db = new SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db"));
        // The condition holds once the launched app has stored a cls_token row; the steps below
        // need that startup to have finished.
        Until(() => db.Table<cls_token>().Count() > 0);
        var carrito = new md_carrito();
        var tienda = carrito.getListatienda().First(t => t.abierta == 1);
        carrito.insertarTiendaActiva(new cls_tienda_activa { idtienda = tienda.idtienda, db = tienda.db });
        carrito.descargaInsertaProductos(tienda.db);
        // The first two products returned are the ones the summary names: Pechuga first with
        // quantity 2, then Carne molida with quantity 1. The expected cart total is therefore 2 ×
        // 9.500 + 11.000 = 30.000.
        var productos = carrito.getProductosXCategoria(7);
        carrito.updateCantidadCarrito(productos[0].idProducto, 2);
        carrito.updateCantidadCarrito(productos[1].idProducto, 1);
        return carrito;
    }

    private static void GuardarPerfil(md_carrito carrito)
        => carrito.insertarPerfil(new cls_perfil { direccion = "Carrerra 7, Num. 12-30 - La Playa", telefono = "3109876543", masInfo = "Apto 301", responsable = "Luis" });

    private static int Pedidos()
    {
        // The order list is read under Estado.Cerrojo, the lock it is shared under, so the count
        // is taken at one consistent point.
        lock (Estado.Cerrojo) return Estado.PedidosTienda.Count;
    }

    private static PedidoTienda UltimoPedido()
    {
        lock (Estado.Cerrojo) return Estado.PedidosTienda.Last();
    }

    private static string Texto(int id) => Device.GetString(id);

    [Fact]
    public void CartListsItsLinesDeletesOneAndEmptiesOnConfirm()
    {
        var carrito = CarritoConProductos();
        Do("start detalles_carrito");
        // The total is 2 × 9.500 for Pechuga plus 11.000 for Carne molida, giving "$ 30.000,00".
        Assert.Equal("$ 30.000,00", Text("txtTotalCarrito"));
        var lista = View<ListView>("lvDetallesCarrito");
        Assert.Equal(2, lista.Rows.Count);
        Assert.Equal("Pechuga De Pollo Pollos El Dorado", lista.Rows[0].FindViewById<TextView>(Resource.Id.txtNombreProducto).Text);
        Assert.Equal("500 g X 2", lista.Rows[0].FindViewById<TextView>(Resource.Id.txtCantidad).Text);
        Assert.Equal("$ 19.000,00", lista.Rows[0].FindViewById<TextView>(Resource.Id.txtValorProducto).Text);

        // Deleting row 1 removes Carne molida, so the total drops by 11.000 to "$ 19.000,00" and
        // one product remains in the database.
        Do("row lvDetallesCarrito 1 btnEliminar");
        Assert.Single(View<ListView>("lvDetallesCarrito").Rows);
        Assert.Equal("$ 19.000,00", Text("txtTotalCarrito"));
        Assert.Equal(1, carrito.countProductos());

        Do("click btnBorrarCarrito");
        Assert.Equal(Texto(Resource.String.Texto_BorrarCarrito), Dialog().Message);
        // Confirming the clear both empties the stored cart and removes detalles_carrito from the
        // stack, leaving categoriaProductos on top.
        Do("dialog positive");
        Until(() => Device.Top is categoriaProductos);
        Assert.Equal(0, carrito.countProductos());
        Assert.DoesNotContain(Device.Stack, a => a is detalles_carrito);
    }

    [Fact]
    public void UpButtonAndMenuHomeCloseTheCart()
    {
        CarritoConProductos();
        // Both the Up button and the menu_home item are checked, each starting from a freshly
        // opened cart.
        foreach (var orden in new[] { "menu home", "menu menu_home" })
        {
            Do("start detalles_carrito");
            Assert.IsType<detalles_carrito>(Device.Top);
            Do(orden);
            Assert.IsType<activity_main>(Device.Top);
        }
    }

    [Fact]
    public void SavingReplacesTheSavedOrderAndMiPedidoListsIt()
    {
        var carrito = CarritoConProductos();
        Do("start detalles_carrito");
        Do("click btnGuardarCarrito");
        Assert.Equal(Texto(Resource.String.msgPedidoGuardado), LastToast());
        // The saved order holds one entry per cart line, so the 2 lines give a count of 2.
        Assert.Equal(2, carrito.getPedidosGuardados().Count);

        Do("row lvDetallesCarrito 1 btnEliminar");
        Do("click btnGuardarCarrito");
        // Saving again replaces the saved order rather than adding to it: only Pechuga is left,
        // and its quantity is 2.
        var guardado = Assert.Single(carrito.getPedidosGuardados());
        Assert.Equal(2, guardado.carrito);

        Do("menu home");
        Do("menu home");
        // The two home presses lead back to the main screen, and drawer row 1 is the one that
        // opens pedidosGuardados.
        Do("row LeftDrawer 1");
        Assert.IsType<pedidosGuardados>(Device.Top);
        Assert.Single(View<ListView>("lvDetallesCarrito").Rows);
        Assert.Equal("$ 19.000,00", Text("txtValorTotal"));

        // Deleting the saved line deletes it from the saved order, not from the cart.
        Do("row lvDetallesCarrito 0 btnEliminar");
        Assert.Equal("$ 0,00", Text("txtValorTotal"));
        Assert.Empty(carrito.getPedidosGuardados());
        // The cart still holds Pechuga, 2 × 9.500 = 19000, because only the saved line was
        // deleted.
        Assert.Equal(19000, carrito.getValorCompra());

        // Saved again on another screen, the order's total shows on return.
        Do("start detalles_carrito");
        Do("click btnGuardarCarrito");
        // Going back must show the newly saved 19.000 total, so pedidosGuardados has to reread the
        // saved order when it returns to the top.
        Do("back");
        Assert.IsType<pedidosGuardados>(Device.Top);
        Assert.Equal("$ 19.000,00", Text("txtValorTotal"));
    }

    [Fact]
    public void SavingAnEmptyCartKeepsTheSavedOrder()
    {
        var carrito = CarritoConProductos();
        Do("start detalles_carrito");
        Do("click btnGuardarCarrito");
        Do("row lvDetallesCarrito 1 btnEliminar");
        Do("row lvDetallesCarrito 0 btnEliminar");
        Do("click btnGuardarCarrito");
        // With both lines deleted, saving gives msgSinPedidos and leaves the two-line saved order
        // from the first save untouched.
        Assert.Equal(Texto(Resource.String.msgSinPedidos), LastToast());
        Assert.Equal(2, carrito.getPedidosGuardados().Count);
    }

    [Fact]
    public void SendingWithTheFormSavesTheProfileAndStoresTheOrderWithTheVoiceNote()
    {
        var carrito = CarritoConProductos();
        // Removing the profile is what makes the confirm dialog open with the blank form rather
        // than the saved data.
        carrito.eliminarPerfil();
        var tienda = carrito.getTiendaActiva();
        int antes = Pedidos();
        Do("start detalles_carrito");
        Do("type txtDetallesPedido Tocar el timbre");
        Do("click btnPay");
        Assert.Equal(Texto(Resource.String.Confirmar_Datos), Dialog().Title);
        // The expected address "Carrerra 10, Num. 5-20 - Centro" is built from spinner item 1
        // ("Carrerra"), then txtDir after a space, then ", Num. " with txtNum, then " - " with
        // txtBarrio.
        Do("spinner spinner_direccion 1");
        Do("type txtDir 10");
        Do("type txtNum 5-20");
        Do("type txtBarrio Centro");
        Do("type txtTelefono 3001234567");
        Do("type etNombre Ana");
        Do("type txtInfo Porteria");
        // The voice-note buttons are pressed red, blue, red before sending; the order must then
        // carry a file whose name ends in test.mp3 and whose size is above zero.
        Do("click btnAChatRojo");
        Do("click btnAChatAzul");
        Do("click btnAChatRojo");
        Do("dialog positive");
        Until(() => Device.Top is pedidoOk);

        Assert.Equal(antes + 1, Pedidos());
        var pedido = UltimoPedido();
        Assert.Equal("Carrerra 10, Num. 5-20 - Centro", pedido.Campo("direccion"));
        Assert.Equal("3001234567", pedido.Campo("telefono"));
        Assert.Equal("Ana", pedido.Campo("nombre"));
        Assert.Equal("Porteria", pedido.Campo("masInfo"));
        Assert.Equal("$ 30.000,00", pedido.Campo("valorTotal"));
        Assert.Equal(tienda.idtienda.ToString(), pedido.IdTienda);
        Assert.Equal(tienda.db, pedido.Db);
        Assert.Equal(Device.Token, pedido.Campo("token"));
        Assert.Equal("Tocar el timbre", pedido.Campo("detallesPedido"));
        var lineas = JsonConvert.DeserializeObject<List<cls_productos>>(pedido.Objson);
        // The order's JSON lines keep the cart's order and quantities: Pechuga 2, then Carne
        // molida 1.
        Assert.Equal(new[] { 2, 1 }, lineas.Select(l => l.carrito));
        Assert.EndsWith("test.mp3", pedido.ArchivoNombre);
        Assert.True(pedido.ArchivoBytes > 0);

        // A successful send empties the cart and stores the typed data as the only profile, with
        // the composed address.
        Assert.Equal(0, carrito.countProductos());
        Assert.Equal("Carrerra 10, Num. 5-20 - Centro", Assert.Single(carrito.getPerfil().ToList()).direccion);
    }

    [Fact]
    public void EmptyFieldsAreMarkedAndNothingIsSent()
    {
        var carrito = CarritoConProductos();
        carrito.eliminarPerfil();
        int antes = Pedidos();
        Do("start detalles_carrito");
        Do("click btnPay");
        Do("type txtDir 10");
        // The fields are fetched before the dialog is confirmed, so their Error values can be read
        // afterwards.
        var campos = new[] { "txtDir", "txtNum", "txtBarrio", "txtTelefono", "etNombre" }.Select(View<EditText>).ToList();
        Do("dialog positive");

        string error = Texto(Resource.String.errNotEmpty);
        Assert.Null(campos[0].Error);
        // Only txtDir was typed, so it alone has no error, and each of the other four is marked
        // with errNotEmpty.
        Assert.All(campos.Skip(1), c => Assert.Equal(error, c.Error));
        Assert.Equal(error, LastToast());
        // A failed check sends nothing, saves no profile, keeps both cart lines and leaves the
        // dialog open with the typed "10" still in place.
        Assert.Equal(antes, Pedidos());
        Assert.Empty(carrito.getPerfil().ToList());
        Assert.Equal(2, carrito.countProductos());
        Assert.IsType<detalles_carrito>(Device.Top);
        Assert.Equal(Texto(Resource.String.Confirmar_Datos), Dialog().Title);
        Assert.Equal("10", Text("txtDir"));
    }

    [Fact]
    public void ASavedProfileIsShownAndSentWithoutTheForm()
    {
        var carrito = CarritoConProductos();
        GuardarPerfil(carrito);
        // Sent before any token is stored, the order goes without one.
        using (var db = new SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db")))
            db.DeleteAll<cls_token>();
        Do("start detalles_carrito");
        Do("click btnPay");
        // With a profile saved, the dialog shows its four values instead of the form.
        Assert.Equal("Luis", Text("vName"));
        Assert.Equal("Carrerra 7, Num. 12-30 - La Playa", Text("vDir"));
        Assert.Equal("Apto 301", Text("vReferencia"));
        Assert.Equal("3109876543", Text("vTelefono"));
        Do("dialog positive");
        Until(() => Device.Top is pedidoOk);
        var pedido = UltimoPedido();
        Assert.Equal("Carrerra 7, Num. 12-30 - La Playa", pedido.Campo("direccion"));
        Assert.Equal("Luis", pedido.Campo("nombre"));
        // No voice note was recorded in this test, so the order carries no file name.
        Assert.Null(pedido.ArchivoNombre);
    }

    [Fact]
    public void DeletingTheSavedProfileReopensTheDialogWithTheForm()
    {
        var carrito = CarritoConProductos();
        GuardarPerfil(carrito);
        Do("start detalles_carrito");
        Do("click btnPay");
        Do("click btnDelete");
        // Deleting the profile replaces the dialog instead of stacking a second one.
        // Device.Dialogs is read under its own lock.
        lock (Device.Dialogs) Assert.Single(Device.Dialogs);
        Assert.Empty(carrito.getPerfil().ToList());
        Assert.Equal("", Text("txtDir"));
        // Looking up the spinner checks that the form came back in place of the saved-profile
        // view.
        View<Spinner>("spinner_direccion");
    }

    [Fact]
    public void WithoutNetworkOnlyTheToastShows()
    {
        var carrito = CarritoConProductos();
        GuardarPerfil(carrito);
        int antes = Pedidos();
        Do("start detalles_carrito");
        Do("click btnPay");
        // The network is cut only after the dialog is open, so only the send itself meets the
        // outage.
        Do("network off");
        Do("dialog positive");
        // Without a network, only msgException is shown: no order is stored, the cart keeps its
        // two products and the screen stays on detalles_carrito.
        Assert.Equal(Texto(Resource.String.msgException), LastToast());
        Assert.Equal(antes, Pedidos());
        Assert.Equal(2, carrito.countProductos());
        Assert.IsType<detalles_carrito>(Device.Top);
    }

    [Fact]
    public void AServerFailureKeepsTheCart()
    {
        var carrito = CarritoConProductos();
        GuardarPerfil(carrito);
        // Port 0 lets the system pick a free loopback port. Stopping the listener right away
        // leaves an address where nothing is listening, so the send should fail to connect.
        var cerrado = new TcpListener(IPAddress.Loopback, 0);
        cerrado.Start();
        int puerto = ((IPEndPoint)cerrado.LocalEndpoint).Port;
        cerrado.Stop();
        string servidor = Environment.GetEnvironmentVariable("IPSERVIDOR");
        try
        {
            Environment.SetEnvironmentVariable("IPSERVIDOR", "http://127.0.0.1:" + puerto);
            // The changed address is set only while the cart screen starts and is restored before
            // the send. The expected failure toast therefore relies on the address taken when the
            // screen starts.
            Do("start detalles_carrito");
        }
        finally
        {
            Environment.SetEnvironmentVariable("IPSERVIDOR", servidor);
        }
        Do("click btnPay");
        Do("dialog positive");
        // The toast is matched only by its opening words. The cart must keep both products and the
        // screen must stay on detalles_carrito.
        Until(() => LastToast()?.StartsWith("Disculpe, algo inesperado") == true);
        Assert.Equal(2, carrito.countProductos());
        Assert.IsType<detalles_carrito>(Device.Top);
    }

    [Fact]
    public void ConfirmationShowsItsMessageAndEveryWayOutReturnsToTheStores()
    {
        Launch();
        // A mensaje extra given in the Intent is shown as it was passed, replacing the default
        // text.
        Device.Application.StartActivity(new Intent(Device.Application, typeof(pedidoOk)).PutExtra("mensaje", "Pedido No. 7 recibido"));
        Until(() => Device.Top is pedidoOk);
        Assert.Equal("Pedido No. 7 recibido", Text("txtMensaje"));

        foreach (var salida in new[] { "click layoutPedidoOK", "click btnVolverTiendas", "back" })
        {
            Do("start pedidoOk");
            // Started without the extra, the screen shows its default success text.
            Assert.Equal("Su pedido fue enviado con éxito", Text("txtMensaje"));
            Do(salida);
            Until(() => Device.Top is activity_main);
            // Each of the three ways out must leave exactly categoriaPrincipalNegocios followed by
            // activity_main on the stack, which is read under its lock.
            lock (Device.Stack)
                Assert.Equal(new[] { typeof(categoriaPrincipalNegocios), typeof(activity_main) }, Device.Stack.Select(a => a.GetType()));
        }
    }
}
