// Generated from src/Resources with aapt (Android Asset Packaging Tool); file names restored to
// the case the app's code uses. Regenerate it after adding or removing resources.

namespace solnoTra
{
	public partial class Resource
	{
		public partial class Animation
		{
			public const int push_up_in = 0x7f050000;
			public const int push_up_out = 0x7f050001;
		}

		public partial class Color
		{
			public const int primary = 0x7f060000;
		}

		public partial class Drawable
		{
			public const int amex = 0x7f020000;
			public const int categoria_aseo_personal = 0x7f020001;
			public const int categoria_bebidas = 0x7f020002;
			public const int categoria_carne = 0x7f020003;
			public const int categoria_congelados = 0x7f020004;
			public const int categoria_despensa = 0x7f020005;
			public const int categoria_dulces_confites = 0x7f020006;
			public const int categoria_enlatados = 0x7f020007;
			public const int categoria_frutas_verduras = 0x7f020008;
			public const int categoria_lacteos = 0x7f020009;
			public const int categoria_licores = 0x7f02000a;
			public const int categoria_limpieza_hogar = 0x7f02000b;
			public const int categoria_linea_bebe = 0x7f02000c;
			public const int categoria_mascotas = 0x7f02000d;
			public const int categoria_miscelanea = 0x7f02000e;
			public const int categoria_otros = 0x7f02000f;
			public const int categoria_panaderia = 0x7f020010;
			public const int categoria_pastilleria = 0x7f020011;
			public const int categoria_promocion = 0x7f020012;
			public const int categoria_salud_belleza = 0x7f020013;
			public const int dinersclub = 0x7f020014;
			public const int discover = 0x7f020015;
			public const int ic_dist = 0x7f020016;
			public const int ic_launcher = 0x7f020017;
			public const int icon = 0x7f020018;
			public const int less = 0x7f020019;
			public const int loadingpro = 0x7f02001a;
			public const int logosolnoTra = 0x7f02001b;
			public const int logout96 = 0x7f02001c;
			public const int mastercard = 0x7f02001d;
			public const int solnoTra_icon = 0x7f02001e;
			public const int textview_border_rojo = 0x7f02001f;
			public const int textview_border_verde = 0x7f020020;
			public const int visa = 0x7f020021;
		}

		public partial class Id
		{
			public const int DrawerLayout = 0x7f0a0000;
			public const int LeftDrawer = 0x7f0a0004;
			public const int MyView = 0x7f0a005c;
			public const int action_rating = 0x7f0a008a;
			public const int action_search = 0x7f0a0089;
			public const int bannerTienda = 0x7f0a0057;
			public const int btnAChatAzul = 0x7f0a000f;
			public const int btnAChatRojo = 0x7f0a0010;
			public const int btnAvantel = 0x7f0a0081;
			public const int btnBorrarCarrito = 0x7f0a0086;
			public const int btnBuscarDevoluciones = 0x7f0a002d;
			public const int btnCancelar = 0x7f0a0024;
			public const int btnCarritoFooter = 0x7f0a0031;
			public const int btnCarritoFooter3 = 0x7f0a0059;
			public const int btnClaro = 0x7f0a007a;
			public const int btnComprar = 0x7f0a002b;
			public const int btnContinuar2 = 0x7f0a006c;
			public const int btnDelete = 0x7f0a0071;
			public const int btnDirectv = 0x7f0a0083;
			public const int btnDroguerias = 0x7f0a0014;
			public const int btnEliminar = 0x7f0a0035;
			public const int btnEliminarProducto = 0x7f0a0045;
			public const int btnEntrar = 0x7f0a005f;
			public const int btnEnviar = 0x7f0a0025;
			public const int btnEtb = 0x7f0a007e;
			public const int btnExito = 0x7f0a0082;
			public const int btnFerreteria = 0x7f0a0013;
			public const int btnGuardarCarrito = 0x7f0a0087;
			public const int btnLicoreria = 0x7f0a0016;
			public const int btnMas = 0x7f0a004f;
			public const int btnMenos = 0x7f0a004d;
			public const int btnMiscelaneo = 0x7f0a0015;
			public const int btnMovistar = 0x7f0a007b;
			public const int btnPay = 0x7f0a0088;
			public const int btnRecarga = 0x7f0a0017;
			public const int btnRegistrarVisita = 0x7f0a0079;
			public const int btnRestaurante = 0x7f0a0012;
			public const int btnTienda = 0x7f0a0011;
			public const int btnTigo = 0x7f0a007c;
			public const int btnUff = 0x7f0a007d;
			public const int btnUne = 0x7f0a007f;
			public const int btnVirgin = 0x7f0a0080;
			public const int btnVolverTiendas = 0x7f0a0069;
			public const int buscarProveedor = 0x7f0a0091;
			public const int edAno = 0x7f0a001b;
			public const int edApellidos = 0x7f0a001e;
			public const int edCVV = 0x7f0a001c;
			public const int edCiudad = 0x7f0a0020;
			public const int edCorreo = 0x7f0a0023;
			public const int edDireccion = 0x7f0a0021;
			public const int edMes = 0x7f0a001a;
			public const int edNombres = 0x7f0a001d;
			public const int edNumero = 0x7f0a0075;
			public const int edNumeroCC = 0x7f0a001f;
			public const int edNumeroTarjeta = 0x7f0a0019;
			public const int edTelefono = 0x7f0a0022;
			public const int edValor = 0x7f0a0076;
			public const int edit_comentario = 0x7f0a0074;
			public const int elementDescuento = 0x7f0a004a;
			public const int etNombre = 0x7f0a000d;
			public const int homeCardListDroguerias = 0x7f0a0063;
			public const int homeCardListFerreterias = 0x7f0a0064;
			public const int homeCardListLicores = 0x7f0a0065;
			public const int homeCardListMisc = 0x7f0a0066;
			public const int imageView1 = 0x7f0a0036;
			public const int imgBanner = 0x7f0a003b;
			public const int imgb_Proveedores = 0x7f0a0018;
			public const int layoutPedidoOK = 0x7f0a0067;
			public const int listTiendas = 0x7f0a003f;
			public const int lvCategorias = 0x7f0a0058;
			public const int lvDetallesCarrito = 0x7f0a002a;
			public const int lvDevoluciones = 0x7f0a002e;
			public const int lvPedidos = 0x7f0a0055;
			public const int lvProductos = 0x7f0a0026;
			public const int lvProveedores = 0x7f0a0072;
			public const int map = 0x7f0a0060;
			public const int menu_cerrar_session = 0x7f0a008e;
			public const int menu_countreset = 0x7f0a008d;
			public const int menu_home = 0x7f0a008f;
			public const int menu_lote = 0x7f0a008c;
			public const int menu_registrarvisita = 0x7f0a008b;
			public const int newtext = 0x7f0a006a;
			public const int newtext2 = 0x7f0a006b;
			public const int p_cantidad = 0x7f0a0048;
			public const int p_descripcion = 0x7f0a0047;
			public const int p_descuento = 0x7f0a004c;
			public const int p_descuentoNormal = 0x7f0a004b;
			public const int p_l_cantidad = 0x7f0a0042;
			public const int p_l_nombre = 0x7f0a0041;
			public const int p_l_valor = 0x7f0a0044;
			public const int p_nombre = 0x7f0a0046;
			public const int p_valor = 0x7f0a0049;
			public const int pager = 0x7f0a0003;
			public const int pager_tabs = 0x7f0a002f;
			public const int popup_snippet = 0x7f0a0062;
			public const int popup_title = 0x7f0a0061;
			public const int ratingBar = 0x7f0a0073;
			public const int search = 0x7f0a0090;
			public const int spClientesVisita = 0x7f0a0077;
			public const int spMotivos = 0x7f0a0078;
			public const int spinner_direccion = 0x7f0a0008;
			public const int tabs = 0x7f0a0002;
			public const int toolbar = 0x7f0a0001;
			public const int toolbarCategorias = 0x7f0a0056;
			public const int txtBarrio = 0x7f0a000b;
			public const int txtCC = 0x7f0a0006;
			public const int txtCalificacion = 0x7f0a0040;
			public const int txtCantidad = 0x7f0a0032;
			public const int txtCantidadProductos2 = 0x7f0a005a;
			public const int txtCarrito = 0x7f0a0054;
			public const int txtClave = 0x7f0a005e;
			public const int txtDescripcion = 0x7f0a0038;
			public const int txtDetalle = 0x7f0a003d;
			public const int txtDetallesPedido = 0x7f0a0085;
			public const int txtDir = 0x7f0a0009;
			public const int txtDireccion = 0x7f0a003c;
			public const int txtFechaDevolucion = 0x7f0a002c;
			public const int txtInfo = 0x7f0a000e;
			public const int txtMensaje = 0x7f0a0068;
			public const int txtNombreCat = 0x7f0a0037;
			public const int txtNombreItem = 0x7f0a003a;
			public const int txtNombreProducto = 0x7f0a0033;
			public const int txtNombres = 0x7f0a0005;
			public const int txtNota = 0x7f0a0007;
			public const int txtNum = 0x7f0a000a;
			public const int txtNumero = 0x7f0a004e;
			public const int txtPrecio = 0x7f0a0039;
			public const int txtServicios = 0x7f0a003e;
			public const int txtTelefono = 0x7f0a000c;
			public const int txtTotalCarrito = 0x7f0a0084;
			public const int txtUsuario = 0x7f0a005d;
			public const int txtValorProducto = 0x7f0a0034;
			public const int txtValorTotal = 0x7f0a0027;
			public const int txtValorTotalCompras2 = 0x7f0a005b;
			public const int txtVistaCantidad = 0x7f0a0052;
			public const int txtVistaDescripcion = 0x7f0a0051;
			public const int txtVistaNombre = 0x7f0a0050;
			public const int txtVistaValor = 0x7f0a0053;
			public const int u_valorunidad = 0x7f0a0043;
			public const int vDir = 0x7f0a006e;
			public const int vName = 0x7f0a006d;
			public const int vReferencia = 0x7f0a006f;
			public const int vTelefono = 0x7f0a0070;
			public const int viewpager = 0x7f0a0030;
		}

		public partial class Layout
		{
			public const int activity_main = 0x7f040000;
			public const int buscarPedido = 0x7f040001;
			public const int confirm_zip_dialog = 0x7f040002;
			public const int contenidoPrincipalNegocios = 0x7f040003;
			public const int datosTarjeta = 0x7f040004;
			public const int detallesCarrito = 0x7f040006;
			public const int devoluciones = 0x7f040007;
			public const int home_principal = 0x7f040008;
			public const int item_carrito = 0x7f040009;
			public const int item_categoria = 0x7f04000a;
			public const int item_categorias = 0x7f04000b;
			public const int item_tiendas = 0x7f04000c;
			public const int item_tiendas_y_promociones = 0x7f04000d;
			public const int itemDetallesCarritoProveedor = 0x7f04000e;
			public const int itemProductosProveedor = 0x7f04000f;
			public const int ItemProductsView = 0x7f040010;
			public const int laListaTiendas = 0x7f040011;
			public const int lista_categorias = 0x7f040012;
			public const int lista_categorias_proveedor = 0x7f040013;
			public const int lista_clientes = 0x7f040014;
			public const int listaProductosProveedor = 0x7f040015;
			public const int login = 0x7f040016;
			public const int mapa = 0x7f040017;
			public const int MapPopup = 0x7f040018;
			public const int menu_compra_productos = 0x7f040019;
			public const int menu_compra_productos_drogueria = 0x7f04001a;
			public const int menu_compra_productos_farmacias = 0x7f04001b;
			public const int menu_compra_productos_ferreterias = 0x7f04001c;
			public const int menu_compra_productos_licorerias = 0x7f04001d;
			public const int menu_compra_productos_miscelanea = 0x7f04001e;
			public const int menu_compra_productos_restaurantes = 0x7f04001f;
			public const int no_hay_tiendas = 0x7f040020;
			public const int pedido_realizado = 0x7f040021;
			public const int pedidoOk = 0x7f040022;
			public const int pedidosGuardados = 0x7f040023;
			public const int perfil = 0x7f040024;
			public const int productos = 0x7f040025;
			public const int proveedores = 0x7f040026;
			public const int ratingbar = 0x7f040027;
			public const int recargaOk = 0x7f040028;
			public const int recargaParametros = 0x7f040029;
			public const int registrar_visita = 0x7f04002a;
			public const int resgistroUsuario = 0x7f04002b;
			public const int selectOperador = 0x7f04002c;
			public const int tiendas_mapa = 0x7f04002d;
			public const int TitlebarWithLayout = 0x7f04002e;
			public const int viewDetallesCarrito = 0x7f04002f;
		}

		public partial class Menu
		{
			public const int contenidoprincipal = 0x7f090000;
			public const int main_menu = 0x7f090001;
			public const int menu = 0x7f090002;
			public const int menu_categorias_proveedor = 0x7f090003;
			public const int menu_detalles_carrito = 0x7f090004;
			public const int menu_productos = 0x7f090005;
			public const int SearchMenu = 0x7f090006;
			public const int SharedMenu = 0x7f090007;
		}

		public partial class Mipmap
		{
			public const int Icon = 0x7f030000;
		}

		public partial class String
		{
			public const int AppName = 0x7f070000;
			public const int Confirmar = 0x7f07000f;
			public const int Confirmar_Datos = 0x7f070011;
			public const int Error_Cerrada = 0x7f070008;
			public const int Items_Detalles_Carrito = 0x7f07000c;
			public const int Just_a_moment = 0x7f070006;
			public const int Please_wait = 0x7f070005;
			public const int Texto_BorrarCarrito = 0x7f07000e;
			public const int TituloV_BorrarCarrito = 0x7f07000d;
			public const int app_name = 0x7f070001;
			public const int calificar_tienda = 0x7f07000b;
			public const int carrito = 0x7f070018;
			public const int carrito_limpio = 0x7f070019;
			public const int closeDrawer = 0x7f070004;
			public const int dialogSeleccionado = 0x7f07001b;
			public const int errNotEmpty = 0x7f070012;
			public const int error_description_no_descargo = 0x7f07000a;
			public const int error_description_no_internet = 0x7f070009;
			public const int msgConectividad = 0x7f07002b;
			public const int msgDatosTarjeta = 0x7f070024;
			public const int msgEmpty = 0x7f07001f;
			public const int msgErrorAlGestionar = 0x7f07002a;
			public const int msgErrorComunicarse = 0x7f070028;
			public const int msgException = 0x7f070013;
			public const int msgInvalidPhone = 0x7f070020;
			public const int msgInvalidValor = 0x7f070021;
			public const int msgNumeroTarjetaInvalido = 0x7f07002c;
			public const int msgPedidoGuardado = 0x7f070014;
			public const int msgPorFavorEspere = 0x7f070027;
			public const int msgProcesando = 0x7f070026;
			public const int msgRecargaFallida = 0x7f070029;
			public const int msgSinPedidos = 0x7f070015;
			public const int msgVMaximoRecarga = 0x7f070023;
			public const int msgVMinimoRecarga = 0x7f070022;
			public const int noRed = 0x7f07001c;
			public const int no_confrirmar = 0x7f070010;
			public const int openDrawer = 0x7f070003;
			public const int subtitleApp = 0x7f070002;
			public const int tienda_cerrada = 0x7f070007;
			public const int titleEscojaOperardor = 0x7f07001d;
			public const int titleHacerRecarga = 0x7f07001e;
			public const int title_selectCliente = 0x7f07001a;
			public const int txtInvalid = 0x7f070025;
			public const int txtPS = 0x7f070016;
			public const int txtRegistroUsuario = 0x7f070017;
		}

		public partial class Style
		{
			public const int MyThemeAzul = 0x7f080000;
		}
	}
}
