/*
 * Drives the shopper side of the app: the home buttons, the pager tabs of activity_main, the map,
 * the store lists, categories, products, cart footers, rating and banner images. Expected values
 * come from the server's data in BackEnd.Datos, so the assertions follow whatever stores the
 * server holds, while a fresh md_carrito reads the app's local copy of them. A store's
 * idtiposnegocio is also its pager tab, with tab 0 being the map. Tests that change the server's
 * data, such as a store's banner, put it back in finally.
 */
using Android.Gms.Maps;
using Android.Graphics.Drawables;
using Android.Support.V4.View;
using Android.Widget;
using AndroidHost;
using solnoTra.Server;
using Xunit;

namespace solnoTra.Tests;

/// <summary>Shopper side: home, store tabs, map, store list, categories, products, rating, images.</summary>
public class ShopperTests : AppTest
{
    public ShopperTests(AppFixture app) : base(app)
    {
    }

    private static ListView List(string id) => View<ListView>(id);

    private static string RowText(Android.Views.View row, int id) => row.FindViewById<TextView>(id).Text;

    /// <summary>
    /// Keeps the server's order, which the tests compare row by row with the on-screen lists.
    /// </summary>
    private static List<Tienda> Tiendas(int tipo) => BackEnd.Datos.tiendas.Where(t => t.idtiposnegocio == tipo).ToList();

    /// <summary>Opens row POS of store tab TAB on activity_main and waits for the categories screen.</summary>
    private static void AbrirTienda(int tab, string lista, int pos)
    {
        Do("tab " + tab);
        Do($"row {lista} {pos}");
        Until(() => Device.Top is categoriaProductos);
        // RunUntilQuiet after the categories screen appears lets its background loads finish
        // before the caller asserts.
        Device.RunUntilQuiet();
    }

    [Fact]
    public void HomeButtonsOpenTheirTabsAndScreens()
    {
        Launch();
        Do("back");
        Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        var botones = new[] { "btnTienda", "btnRestaurante", "btnFerreteria", "btnDroguerias", "btnMiscelaneo", "btnLicoreria" };
        // Button n opens activity_main on pager tab n, and no progress dialog may be left open.
        for (var tipo = 1; tipo <= 6; tipo++)
        {
            Do("click " + botones[tipo - 1]);
            Until(() => Device.Top is activity_main);
            Device.RunUntilQuiet();
            Assert.Equal(tipo, View<ViewPager>("pager").CurrentItem);
            lock (Device.Dialogs) Assert.DoesNotContain(Device.Dialogs, d => d is Android.App.ProgressDialog);
            Do("back");
            Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        }

        Do("click btnRecarga");
        Assert.IsType<selectOperador>(Device.Top);
        Do("back");
        Do("click imgb_Proveedores");
        Until(() => Device.Top is ListaProveedores);
        Do("back");

        // With the local cart emptied, the home cart footer only toasts and stays on the home
        // screen.
        new md_carrito().todoLimpio();
        Do("click btnCarritoFooter");
        Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        Assert.Equal("No hay productos en el Carrito", LastToast());
    }

    [Fact]
    public void MainScreenTabsDrawerAndMenu()
    {
        Launch();
        var pager = View<ViewPager>("pager");
        var titulos = Enumerable.Range(0, pager.Adapter.Count).Select(i => pager.Adapter.GetPageTitleFormatted(i).ToString());
        Assert.Equal(new[] { "Mapa", "Tiendas", "Restaurantes", "Ferreterias", "Droguerias", "Miscelánea", "Licorerias" }, titulos);

        // Console output is captured only around the tab change, and restored in finally so later
        // output is not swallowed; the page-change log line is then checked.
        var salida = new StringWriter();
        var consola = Console.Out;
        Console.SetOut(salida);
        try { Do("tab 2"); }
        finally { Console.SetOut(consola); }
        Assert.Equal(2, pager.CurrentItem);
        Assert.Contains("Page selected: 2", salida.ToString());

        var drawer = View<Android.Support.V4.Widget.DrawerLayout>("DrawerLayout");
        var izquierda = List("LeftDrawer");
        // The home action toggles the left drawer open and closed.
        Do("menu home");
        Assert.True(drawer.IsDrawerOpen(izquierda));
        Do("menu home");
        Assert.False(drawer.IsDrawerOpen(izquierda));

        Do("menu home");
        // Drawer row 2 opens registration, whose home action returns to activity_main with the
        // drawer closed.
        Do("row LeftDrawer 2");
        Assert.IsType<resgistroUsuario>(Device.Top);
        Assert.NotNull(View<Android.Support.V7.Widget.Toolbar>("toolbar"));
        Do("menu home");
        Assert.IsType<activity_main>(Device.Top);
        Assert.False(drawer.IsDrawerOpen(izquierda));

        Do("menu home");
        Do("row LeftDrawer 1");
        Assert.IsType<pedidosGuardados>(Device.Top);
        Do("back");

        Do("menu buscarProveedor");
        Until(() => Device.Top is ListaProveedores);
        Do("back");

        Do("menu home");
        // Drawer row 0 goes home and removes activity_main from the back stack.
        Do("row LeftDrawer 0");
        Assert.IsType<categoriaPrincipalNegocios>(Device.Top);
        lock (Device.Stack) Assert.DoesNotContain(Device.Stack, a => a is activity_main);
    }

    [Fact]
    public void StoreTabsListTheStoresOfTheirTypeAndAnEmptyTypeSaysSo()
    {
        Launch();
        var carrito = new md_carrito();
        // Maps each tab to the id of its list; tabs 1 and 4, and tabs 2 and 5, use the same id,
        // and the lookup is made after switching to the tab.
        var listas = new Dictionary<int, string> { [1] = "homeCardListDroguerias", [2] = "homeCardListMisc", [4] = "homeCardListDroguerias", [5] = "homeCardListMisc", [6] = "homeCardListLicores" };
        foreach (var (tipo, id) in listas)
        {
            Do("tab " + tipo);
            var esperadas = Tiendas(tipo);
            var filas = List(id).Rows;
            Assert.Equal(esperadas.Count, filas.Count);
            for (var i = 0; i < filas.Count; i++)
            {
                var t = esperadas[i];
                // The rating comes from the local store row found by name and is shown rounded to
                // one decimal.
                var local = carrito.getTiendaXnombre(t.nombre);
                Assert.Equal(t.nombre, RowText(filas[i], Resource.Id.txtNombreItem));
                Assert.Equal(t.nombremunicipio + " " + t.nombrebarrios, RowText(filas[i], Resource.Id.txtDireccion));
                Assert.Equal(t.direccion, RowText(filas[i], Resource.Id.txtDetalle));
                Assert.Equal(t.telefonos + " - " + t.celulares, RowText(filas[i], Resource.Id.txtServicios));
                Assert.Equal(Math.Round((double)local.calificacion, 1).ToString(), RowText(filas[i], Resource.Id.txtCalificacion));
                // Closed stores (abierta 0) get the red border and open ones the green border.
                var borde = t.abierta == 0 ? "@drawable/textview_border_rojo" : "@drawable/textview_border_verde";
                Assert.Equal(borde, filas[i].FindViewById<LinearLayout>(Resource.Id.listTiendas).Background);
                var logo = filas[i].FindViewById<ImageView>(Resource.Id.imgBanner);
                // Logos load asynchronously, so each row is polled until it holds a bitmap.
                Until(() => logo.Drawable is BitmapDrawable);
            }
        }

        // Type 3 has no stores, so its tab shows a message instead of a list, and looking the list
        // up throws ArgumentException.
        Assert.Empty(Tiendas(3));
        Do("tab 3");
        Assert.Contains("No hay negocios disponibles en esta categoría", Shell.Screen());
        Assert.Throws<ArgumentException>(() => View<ListView>("homeCardListFerreterias"));
    }

    [Fact]
    public void AClosedStoreOnlyToastsAndAnOpenOneOpensItsCategories()
    {
        Launch();
        var carrito = new md_carrito();
        Do("tab 1");
        // Row 1 is a closed store: it only toasts and stays on activity_main.
        Do("row homeCardListDroguerias 1");
        Assert.Equal(Device.GetString(Resource.String.tienda_cerrada), LastToast());
        Assert.IsType<activity_main>(Device.Top);

        AbrirTienda(1, "homeCardListDroguerias", 0);
        var pepe = Tiendas(1)[0];
        var intent = Device.Top.Intent;
        // The categories screen gets the store's id, db, name and banner as intent extras, and the
        // store becomes the active local store.
        Assert.Equal(pepe.idtienda, intent.GetIntExtra("idtienda", 0));
        Assert.Equal(pepe.db, intent.GetStringExtra("db"));
        Assert.Equal(pepe.nombre, intent.GetStringExtra("nombreTienda"));
        Assert.Equal(pepe.banner, intent.GetStringExtra("banner"));
        Assert.Equal(pepe.idtienda, carrito.getTiendaActiva().idtienda);
        lock (Device.Dialogs) Assert.Empty(Device.Dialogs);
        var fijas = List("lvCategorias").Rows;
        // This store shows a fixed list of more than ten categories, the first with the meat
        // drawable.
        Assert.True(fijas.Count > 10);
        Assert.Equal(Resource.Drawable.categoria_carne, fijas[0].FindViewById<ImageView>(Resource.Id.imageView1).ResourceId);
        var productosPepe = BackEnd.Datos.Tienda(pepe.db).productos;
        // Summing the local products per distinct category must equal the store's product count,
        // so every product is found under its category.
        Assert.Equal(productosPepe.Count, productosPepe.Select(p => p.idCategoria).Distinct().Sum(c => carrito.getProductosXCategoria(c).Count));

        Do("back");
        AbrirTienda(2, "homeCardListMisc", 0);
        var fogon = Tiendas(2)[0];
        Assert.Equal(fogon.db, carrito.getTiendaActiva().db);
        var nombres = List("lvCategorias").Rows.Select(r => RowText(r, Resource.Id.txtNombreCat)).OrderBy(n => n);
        // A store from tab 2 lists the server's own categories instead; both sides are sorted
        // because their order may differ.
        Assert.Equal(BackEnd.Datos.Tienda(fogon.db).categorias.Select(c => c.nombreCategoria).OrderBy(n => n), nombres);
    }

    [Fact]
    public void ListaTiendasListsTheStoresAndItsMenuOpensSuppliers()
    {
        Do("start ListaTiendas");
        Assert.IsType<ListaTiendas>(Device.Top);
        Assert.Equal(Tiendas(1).Select(t => t.nombre), List("lvPedidos").Rows.Select(r => RowText(r, Resource.Id.txtNombreItem)));
        Do("row lvPedidos 1");
        // In ListaTiendas a closed store shows Error_Cerrada instead of tienda_cerrada.
        Assert.Equal(Device.GetString(Resource.String.Error_Cerrada), LastToast());
        Assert.IsType<ListaTiendas>(Device.Top);

        FueraDelHiloUi("/solnoTraDBv2/app/controllers/ctr_movil.php", () => Do("row lvPedidos 0"));
        Until(() => Device.Top is categoriaProductos);
        Assert.Equal(Tiendas(1)[0].db, new md_carrito().getTiendaActiva().db);
        Do("back");
        Do("menu imgb_Proveedores");
        Until(() => Device.Top is ListaProveedores);

        Do("start mapa");
        Assert.IsType<mapa>(Device.Top);
        Assert.Equal("Esta baina no corre", LastToast());
        Assert.Contains("map (FrameLayout)", Shell.Screen());
    }

    [Fact]
    public void MapTabShowsAMarkerPerStoreWithCoordinatesAndItsInfoWindowOpensTheStore()
    {
        Launch();
        Assert.Equal(0, View<ViewPager>("pager").CurrentItem);
        var map = ((MapFragment)Device.Top.FragmentManager.FindFragmentById(Resource.Id.map)).Map;
        // Only stores with both a latitude and a longitude get a marker, in server order; the next
        // check makes sure at least one store is filtered out.
        var conCoordenadas = BackEnd.Datos.tiendas.Where(t => !string.IsNullOrEmpty(t.latitud) && !string.IsNullOrEmpty(t.longitud)).Select(t => t.nombre);
        Assert.Equal(conCoordenadas, map.Markers.Select(m => m.Title));
        Assert.Contains(BackEnd.Datos.tiendas, t => string.IsNullOrEmpty(t.latitud));
        // The camera starts at a fixed point and zoom 13, whatever the markers are.
        Assert.Equal(11.0041072, map.Camera.Target.Latitude);
        Assert.Equal(-74.80698129999996, map.Camera.Target.Longitude);
        Assert.Equal(13, map.Camera.Zoom);

        var cerrada = BackEnd.Datos.tiendas.First(t => t.abierta == 0 && !string.IsNullOrEmpty(t.latitud));
        // A closed store's marker still shows its title and address in the popup, then toasts that
        // the store is closed.
        Do("marker " + cerrada.nombre);
        var pantalla = Shell.Screen();
        Assert.Contains("popup_title (TextView) \"" + cerrada.nombre + "\"", pantalla);
        Assert.Contains("popup_snippet (TextView) \"" + cerrada.direccion + "\"", pantalla);
        Assert.Equal(Device.GetString(Resource.String.tienda_cerrada), LastToast());
        Assert.IsType<activity_main>(Device.Top);

        var abierta = BackEnd.Datos.tiendas.First(t => t.idtiposnegocio == 2 && t.abierta == 1 && !string.IsNullOrEmpty(t.latitud));
        Do("marker " + abierta.nombre);
        Until(() => Device.Top is categoriaProductos);
        Assert.Equal(abierta.idtienda, Device.Top.Intent.GetIntExtra("idtienda", 0));
        Assert.Equal(abierta.db, new md_carrito().getTiendaActiva().db);
        var nombres = List("lvCategorias").Rows.Select(r => RowText(r, Resource.Id.txtNombreCat)).OrderBy(n => n);
        Assert.Equal(BackEnd.Datos.Tienda(abierta.db).categorias.Select(c => c.nombreCategoria).OrderBy(n => n), nombres);

        // An error page for an answer still opens the store, and the progress dialog closes.
        Do("back");
        ConServidor(PaginaDeError, () => Do("marker " + abierta.nombre));
        Until(() => Device.Top is categoriaProductos);
        lock (Device.Dialogs) Assert.Empty(Device.Dialogs);
    }

    [Fact]
    public void CategoriesShowBannerAndImagesAndOpenTheirProducts()
    {
        Launch();
        AbrirTienda(2, "homeCardListMisc", 0);
        var banner = View<ImageView>("bannerTienda");
        Until(() => banner.Drawable is BitmapDrawable);
        var filas = List("lvCategorias").Rows;
        foreach (var fila in filas)
        {
            var img = fila.FindViewById<ImageView>(Resource.Id.imageView1);
            Until(() => img.Drawable is BitmapDrawable);
        }
        // The row is found by name; the products screen gets idCategoria 40 and shows the
        // category's name and subtitle in its action bar.
        var pos = filas.FindIndex(r => RowText(r, Resource.Id.txtNombreCat) == "Platos fuertes");
        Do("row lvCategorias " + pos);
        Assert.IsType<productos>(Device.Top);
        Assert.Equal(40, Device.Top.Intent.GetIntExtra("idCategoria", 0));
        var barra = ((Android.Support.V7.App.AppCompatActivity)Device.Top).SupportActionBar;
        Assert.Equal("Platos fuertes", barra.Title);
        Assert.Equal("Almuerzos del dia", barra.Subtitle);

        Do("row lvProductos 0 btnMas");
        Do("back");
        Assert.IsType<categoriaProductos>(Device.Top);
        // Back on the categories screen, the footer shows one product and the local purchase total
        // in es-CO currency.
        Assert.Equal("1", Text("txtCantidadProductos2"));
        Assert.Equal(new md_carrito().getValorCompra().ToString("C", new System.Globalization.CultureInfo("es-CO")), Text("txtValorTotalCompras2"));
        Do("click btnCarritoFooter3");
        Assert.IsType<detalles_carrito>(Device.Top);
    }

    [Fact]
    public void ProductsChangeTheCartNeverBelowZeroAndFilterByName()
    {
        Launch();
        AbrirTienda(6, "homeCardListLicores", 0);
        Do("row lvCategorias " + List("lvCategorias").Rows.FindIndex(r => RowText(r, Resource.Id.txtNombreCat) == "Licores"));
        Assert.IsType<productos>(Device.Top);
        var filas = List("lvProductos").Rows;
        Assert.Equal(2, filas.Count);
        Assert.Equal("Aguardiente Antioqueno", RowText(filas[0], Resource.Id.txtVistaNombre));
        // Each bottle is 45000, so two presses give 90000, while txtCantidad counts one distinct
        // product.
        Assert.Equal("$ 45.000,00", RowText(filas[0], Resource.Id.txtVistaValor));
        Assert.Equal("750 ml", RowText(filas[0], Resource.Id.txtVistaCantidad));

        Do("row lvProductos 0 btnMas");
        Do("row lvProductos 0 btnMas");
        Assert.Equal("2", RowText(List("lvProductos").Rows[0], Resource.Id.txtCarrito));
        Assert.Equal("$ 90.000,00", Text("txtValorTotal"));
        Assert.Equal("1", Text("txtCantidad"));
        Assert.Equal(2, new md_carrito().getListaCarrito().Single().carrito);
        // A cleared box counts as 0.
        Do("type txtCarrito");
        Do("row lvProductos 0 btnMas");
        Assert.Equal("1", RowText(List("lvProductos").Rows[0], Resource.Id.txtCarrito));
        Do("row lvProductos 0 btnMas");

        // Three presses from 2 go one past zero, yet the count stays at 0 and the product leaves
        // the cart.
        for (var i = 0; i < 3; i++)
            Do("row lvProductos 0 btnMenos");
        Assert.Equal("0", RowText(List("lvProductos").Rows[0], Resource.Id.txtCarrito));
        Assert.Equal("$ 0,00", Text("txtValorTotal"));
        Assert.Equal("0", Text("txtCantidad"));
        Assert.Empty(new md_carrito().getListaCarrito());
        Do("click btnCarritoFooter");
        Assert.Equal("No hay productos en el Carrito", LastToast());
        Assert.IsType<productos>(Device.Top);

        // The name filter ignores case, and an empty search brings back both products.
        Do("search rON");
        Assert.Equal(new[] { "Ron Anejo Medellin" }, List("lvProductos").Rows.Select(r => RowText(r, Resource.Id.txtVistaNombre)));
        Do("search ");
        Assert.Equal(2, List("lvProductos").Rows.Count);
        Do("row lvProductos 1 btnMas");
        Do("click btnCarritoFooter");
        Assert.IsType<detalles_carrito>(Device.Top);
    }

    [Fact]
    public void RatingTheStoreIsSentAndShowsOnTheNextStart()
    {
        Launch();
        AbrirTienda(1, "homeCardListDroguerias", 0);
        var pepe = Tiendas(1)[0];
        Do("menu action_rating");
        Assert.Equal(Device.GetString(Resource.String.calificar_tienda), Dialog().Title);
        Do("rate ratingBar 1");
        Do("type edit_comentario Demorado");
        // Confirming closes the dialog and sends the rating; the expected value is the average of
        // all the store's ratings held by the server.
        Do("dialog positive");
        Assert.Null(Dialog());
        double media;
        lock (Estado.Cerrojo)
        {
            Assert.Contains(Estado.Calificaciones, c => c.idtienda == pepe.idtienda && c.db == pepe.db && c.calificacion == 1 && c.comentario == "Demorado");
            media = Estado.Calificaciones.Where(c => c.idtienda == pepe.idtienda).Average(c => c.calificacion);
        }

        // Clearing the stack makes Launch start from scratch, so the reloaded store list shows the
        // new average rounded to one decimal.
        lock (Device.Stack) Device.Stack.Clear();
        Launch();
        Do("tab 1");
        Assert.Equal(Math.Round(media, 1).ToString(), RowText(List("homeCardListDroguerias").Rows[0], Resource.Id.txtCalificacion));
    }

    [Fact]
    public void ImagesShowTheDefaultUntilLoadedAreCachedAndKeepTheDefaultWhenMissing()
    {
        var pepe = BackEnd.Datos.tiendas.First(t => t.idtienda == 1);
        var original = pepe.banner;
        // A fresh, unique banner name means no cached copy can exist, and Peticiones watches
        // requests to that path.
        var nuevo = "banner_" + Guid.NewGuid().ToString("N") + ".png";
        var ruta = "/solnoTraDBv2/app/bannerApp/" + nuevo;
        var peticiones = new Peticiones(ruta);
        try
        {
            pepe.banner = nuevo;
            Launch();
            AbrirTienda(1, "homeCardListDroguerias", 0);
            var banner = View<ImageView>("bannerTienda");
            // Until Soltar is called the banner shows the default icon resource with no drawable;
            // after it the bitmap arrives, from exactly one request.
            Assert.Equal(Resource.Drawable.solnoTra_icon, banner.ResourceId);
            Assert.Null(banner.Drawable);
            peticiones.Soltar();
            Until(() => banner.Drawable is BitmapDrawable);
            Assert.Equal(1, peticiones.Total);

            // Opening the store again shows the bitmap at once, and after quiet still only one
            // request was made, so the image came from the cache.
            Do("back");
            Do("row homeCardListDroguerias 0");
            Until(() => Device.Top is categoriaProductos);
            Assert.IsType<BitmapDrawable>(View<ImageView>("bannerTienda").Drawable);
            Device.RunUntilQuiet();
            Assert.Equal(1, peticiones.Total);

            // The server no longer holds the name the app has: 404, the default stays.
            pepe.banner = original;
            var falta = "no_existe_" + Guid.NewGuid().ToString("N") + ".png";
            var perdidas = new Peticiones("/solnoTraDBv2/app/bannerApp/" + falta, esperar: false);
            using (perdidas)
            {
                new SQLite.SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db"))
                    .Execute("UPDATE cls_tiendas SET banner = ? WHERE idtienda = ?", falta, 1);
                Do("back");
                Do("back");
                // Going back home and in again through btnTienda makes the store take its banner
                // from the changed local row.
                Do("click btnTienda");
                Until(() => Device.Top is activity_main);
                AbrirTienda(1, "homeCardListDroguerias", 0);
                // Waits for that request to finish with 404; the banner keeps the default icon.
                Until(() => perdidas.Terminadas == 1);
                Device.RunUntilQuiet();
                Assert.Equal(404, perdidas.Estado);
                Assert.Equal(Resource.Drawable.solnoTra_icon, View<ImageView>("bannerTienda").ResourceId);
            }
        }
        finally
        {
            // Restores the server's banner and releases the watcher even when an assertion fails.
            pepe.banner = original;
            peticiones.Dispose();
        }
    }
}
