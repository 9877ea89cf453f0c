/*
 * Drives the phone top-up flow end to end. AbrirOperadores reaches selectOperador, Pagar fills and
 * confirms the number-and-amount dialog, and on datosRecarga LlenarTarjeta fills the card form and
 * Enviar submits it. The payment server appends every attempt it receives to Estado.Recargas under
 * Estado.Cerrojo. Tests count those attempts before and after an action to prove whether anything
 * was sent, and compare the last attempt with what the app showed. PushTests then checks token and
 * topic registration at start and on refresh, and that a push becomes a notification opening
 * pedidoOk.
 */
using AndroidHost;
using solnoTra.Server;
using SQLite;
using Xunit;

namespace solnoTra.Tests;

/// <summary>Top-ups: operator and amount, card data and payment (a billing stand-in that never approves).</summary>
public class TopUpTests : AppTest
{
    public TopUpTests(AppFixture app) : base(app)
    {
    }

    /// <summary>
    /// Pairs each logo button with the IdOperador that datosRecarga's intent must carry.
    /// GetIntExtra's default of 0 can never match these ids, so a missing extra fails the check.
    /// </summary>
    static readonly (string boton, int id)[] Operadores =
    {
        ("btnClaro", 3), ("btnMovistar", 5), ("btnTigo", 13), ("btnUff", 31), ("btnEtb", 67),
        ("btnUne", 19), ("btnVirgin", 12), ("btnAvantel", 30), ("btnExito", 18), ("btnDirectv", 8),
    };

    /// <summary>
    /// The order matters. LlenarTarjeta skips index 0, the card number, and pairs index i with
    /// valores[i - 1], so inserting a field here shifts every value.
    /// </summary>
    static readonly string[] CamposTarjeta =
        { "edNumeroTarjeta", "edMes", "edAno", "edCVV", "edNombres", "edApellidos", "edNumeroCC", "edCiudad", "edDireccion", "edTelefono", "edCorreo" };

    /// <summary>The shell's `type`: typing posts nothing to the UI queue, so there is nothing to wait for.</summary>
    static void Escribir(string id, string texto) => Shell.Execute("type " + id + " " + texto);

    void AbrirOperadores()
    {
        // Back after Launch leaves the start flow on the main category screen, which holds
        // btnRecarga.
        Launch();
        Do("back");
        Do("click btnRecarga");
        Until(() => Device.Top is selectOperador);
    }

    /// <summary>Taps an operator's logo, fills the dialog and presses Pagar.</summary>
    static void Pagar(string boton, string numero, string valor)
    {
        Do("click " + boton);
        Until(() => Dialog() != null);
        // The title check makes sure the tap opened the top-up dialog and not some other dialog.
        Assert.Equal(Device.GetString(Resource.String.titleHacerRecarga), Dialog().Title);
        // A null number or amount leaves that field empty, which the validation cases need.
        if (numero != null) Escribir("edNumero", numero);
        if (valor != null) Escribir("edValor", valor);
        // Confirming either leaves a validation toast on selectOperador or opens datosRecarga.
        // Callers wait for whichever outcome they expect.
        Do("dialog positive");
    }

    void AbrirDatosTarjeta(string boton = "btnTigo", string valor = "20000")
    {
        AbrirOperadores();
        Pagar(boton, "3001234567", valor);
        Until(() => Device.Top is datosRecarga);
    }

    /// <summary>Fills every card field but the number, and the number when given.</summary>
    static void LlenarTarjeta(string numero, params string[] sinLlenar)
    {
        if (numero != null) Escribir("edNumeroTarjeta", numero);
        // These values are offset by one from CamposTarjeta. For example, i = 1 types "12" into
        // edMes and i = 3 types "123" into edCVV.
        var valores = new[] { "12", "2030", "123", "Ana", "Ruiz", "1010", "Bogota", "Calle 1", "3001112233", "ana@correo.co" };
        // Any field named in sinLlenar stays empty, so tests can leave chosen fields blank.
        for (int i = 1; i < CamposTarjeta.Length; i++)
            if (!sinLlenar.Contains(CamposTarjeta[i]))
                Escribir(CamposTarjeta[i], valores[i - 1]);
    }

    static int Intentos()
    {
        // The lock is taken because the server appends to Recargas from its own thread.
        lock (Estado.Cerrojo) return Estado.Recargas.Count;
    }

    /// <summary>Presses btnEnviar and waits for the server's answer on screen.</summary>
    static IntentoRecarga Enviar()
    {
        // The count taken before the click lets the wait tell a new attempt apart from earlier
        // ones.
        int antes = Intentos();
        Shell.Execute("click btnEnviar");
        // The answer arrives asynchronously. The wait needs a dialog that is not the progress
        // dialog and a newly recorded attempt, so it can neither stop at the wait spinner nor read
        // a stale record.
        Until(() => Dialog() is { } d && d is not Android.App.ProgressDialog && Intentos() > antes);
        // After the wait, the last record is the attempt this click produced.
        lock (Estado.Cerrojo) return Estado.Recargas[^1];
    }

    /// <summary>
    /// Returns null when the field shows no brand icon.
    /// </summary>
    static string Marca(string id) => View<Android.Widget.TextView>(id).EndDrawable?.ToString();

    [Fact]
    public void EachOperatorOpensTheCardScreenWithNumberValueAndItsId()
    {
        AbrirOperadores();
        foreach (var (boton, id) in Operadores)
        {
            Pagar(boton, "3001234567", "20000");
            Until(() => Device.Top is datosRecarga);
            var intent = Device.Top.Intent;
            Assert.Equal("3001234567", intent.GetStringExtra("numero"));
            Assert.Equal(20000, intent.GetIntExtra("valor", 0));
            Assert.Equal(id, intent.GetIntExtra("IdOperador", 0));
            Assert.Equal(Device.GetString(Resource.String.msgDatosTarjeta), ((datosRecarga)Device.Top).SupportActionBar.Title);
            Do("back");
            Until(() => Device.Top is selectOperador);
        }
    }

    [Fact]
    public void TheDialogChecksTheFieldsTheNumberAndEachAmountBound()
    {
        AbrirOperadores();
        // A 9-digit number gives msgInvalidPhone, 0 gives msgInvalidValor, and 1999 falls below
        // the minimum. Both 51000 and the 11-digit amount, which is too large for an int, give the
        // maximum message.
        var casos = new (string numero, string valor, int mensaje)[]
        {
            (null, null, Resource.String.msgEmpty),
            ("3001234567", null, Resource.String.msgEmpty),
            (null, "5000", Resource.String.msgEmpty),
            ("300123456", "5000", Resource.String.msgInvalidPhone),
            ("3001234567", "0", Resource.String.msgInvalidValor),
            ("3001234567", "51000", Resource.String.msgVMaximoRecarga),
            ("3001234567", "99999999999", Resource.String.msgVMaximoRecarga),
            ("3001234567", "1999", Resource.String.msgVMinimoRecarga),
        };
        foreach (var (numero, valor, mensaje) in casos)
        {
            // Clearing the toasts makes LastToast reflect only the current case.
            lock (Device.Toasts) Device.Toasts.Clear();
            Pagar("btnClaro", numero, valor);
            Until(() => LastToast() != null);
            Assert.Equal(Device.GetString(mensaje), LastToast());
            Assert.IsType<selectOperador>(Device.Top);
        }

        // The bounds themselves are accepted.
        foreach (var valor in new[] { 2000, 50999 })
        {
            Pagar("btnClaro", "3001234567", valor.ToString());
            Until(() => Device.Top is datosRecarga);
            Assert.Equal(valor, Device.Top.Intent.GetIntExtra("valor", 0));
            Do("back");
            Until(() => Device.Top is selectOperador);
        }
    }

    [Fact]
    public void TheTopUpGoesToThePaymentServerAndItsDeclineOrAnErrorPageIsShown()
    {
        AbrirDatosTarjeta("btnTigo", "20000");
        // Typing one leading digit is already enough for the brand icon to appear.
        Do("type edNumeroTarjeta 4");
        Assert.Equal("@drawable/visa", Marca("edNumeroTarjeta"));
        LlenarTarjeta("4111111111111111");

        var intento = Enviar();
        Assert.Equal(Device.GetString(Resource.String.msgRecargaFallida), Dialog().Title);
        Assert.Equal("Recarga rechazada: la entidad financiera no autorizó el pago de 20.000 pesos.", Dialog().Message);
        // The dialog shows the server's Mensaje verbatim, including the 20.000 amount formatted
        // with a dot separator.
        Assert.Equal(intento.Mensaje, Dialog().Message);
        Assert.Equal(402, intento.Codigo);
        // The phone and amount come from Pagar, 13 is the btnTigo entry in Operadores, and "1111"
        // is the last four digits of the card number.
        Assert.Equal(("3001234567", "20000", "13", "Visa", "1111"),
            (intento.Celular, intento.Valor, intento.IdOperador, intento.TipoTarjeta, intento.UltimosDigitos));

        // The neutral button dismisses the result dialog without leaving datosRecarga. btnCancelar
        // then returns to selectOperador for the second round.
        Do("dialog neutral");
        Assert.Null(Dialog());
        Do("click btnCancelar");
        Until(() => Device.Top is selectOperador);

        // An error page with status 200: the wait dialog closes and the failure toast is shown.
        ConServidor(PaginaDeError, () => { Pagar("btnTigo", "3001234567", "20000"); Until(() => Device.Top is datosRecarga); });
        LlenarTarjeta("4111111111111111");
        Do("click btnEnviar");
        // The wait requires both the toast and no open dialog, which shows the wait dialog was
        // closed.
        Until(() => LastToast() == Device.GetString(Resource.String.msgErrorAlGestionar) && Shell.TopDialog() == null);
    }

    [Fact]
    public void EachListedPrefixShowsItsBrandAndSendsIt()
    {
        // Each prefix is typed alone. The expected icon and the TipoTarjeta that is sent must
        // agree, and ranges are sampled at both ends, for example 51 and 55, or 2221 and 2720.
        var casos = new (string prefijo, string marca, string tipo)[]
        {
            ("4", "visa", "Visa"), ("34", "amex", "AmericanExpress"), ("37", "amex", "AmericanExpress"),
            ("51", "mastercard", "MasterCard"), ("52", "mastercard", "MasterCard"), ("53", "mastercard", "MasterCard"),
            ("54", "mastercard", "MasterCard"), ("55", "mastercard", "MasterCard"), ("2221", "mastercard", "MasterCard"),
            ("2720", "mastercard", "MasterCard"), ("65", "discover", "Discover"), ("644", "discover", "Discover"),
            ("649", "discover", "Discover"), ("6011", "discover", "Discover"), ("622126", "discover", "Discover"),
            ("622925", "discover", "Discover"), ("300", "dinersclub", "DinersClub"), ("305", "dinersclub", "DinersClub"),
            ("309", "dinersclub", "DinersClub"), ("36", "dinersclub", "DinersClub"), ("38", "dinersclub", "DinersClub"),
            ("39", "dinersclub", "DinersClub"), ("2014", "dinersclub", "DinersClub"), ("2149", "dinersclub", "DinersClub"),
        };
        AbrirDatosTarjeta();
        // The other fields are filled once and only the number changes per case. Every send is
        // declined with 402, and the neutral button dismisses the result so the loop stays on the
        // same screen.
        LlenarTarjeta(null);
        foreach (var (prefijo, marca, tipo) in casos)
        {
            Escribir("edNumeroTarjeta", prefijo);
            Assert.Equal("@drawable/" + marca, Marca("edNumeroTarjeta"));
            var intento = Enviar();
            Assert.Equal((tipo, 402), (intento.TipoTarjeta, intento.Codigo));
            Shell.Execute("dialog neutral");
        }
    }

    [Fact]
    public void WithoutABrandThePaymentServerAnswers400UnderTheCommunicationTitle()
    {
        AbrirDatosTarjeta();
        // This 13-digit number matches no listed prefix. The app still sends it with an empty card
        // type, and the server answers 400.
        LlenarTarjeta("1234567890123");
        Assert.Null(Marca("edNumeroTarjeta"));

        var intento = Enviar();
        Assert.Equal(400, intento.Codigo);
        Assert.True(string.IsNullOrEmpty(intento.TipoTarjeta));
        Assert.Equal(Device.GetString(Resource.String.msgErrorComunicarse), Dialog().Title);
        Assert.Equal("Faltan datos para procesar la recarga: tipo de tarjeta.", Dialog().Message);
    }

    [Fact]
    public void EmptyCardFieldsAreMarkedAndNothingIsSent()
    {
        AbrirDatosTarjeta();
        int antes = Intentos();
        string invalido = Device.GetString(Resource.String.txtInvalid);

        // The first click marks all eleven fields as invalid.
        Do("click btnEnviar");
        foreach (var campo in CamposTarjeta)
            Assert.Equal(invalido, View<Android.Widget.EditText>(campo).Error);

        // On the second click only the CVV and email fields are left empty, so only those two keep
        // the error.
        LlenarTarjeta("4111111111111111", "edCVV", "edCorreo");
        Do("click btnEnviar");
        foreach (var campo in CamposTarjeta)
            Assert.Equal(campo is "edCVV" or "edCorreo" ? invalido : null, View<Android.Widget.EditText>(campo).Error);

        // Waiting lets pending UI work run, so a late dialog or request would show up. The
        // unchanged count proves nothing was sent.
        Do("wait");
        Assert.Null(Dialog());
        Assert.Equal(antes, Intentos());
    }

    [Fact]
    public void WithoutNetworkThePaymentIsNotSent()
    {
        AbrirDatosTarjeta();
        LlenarTarjeta("4111111111111111");
        int antes = Intentos();
        // Connectivity is checked before sending. The toast appears at once, no dialog opens and
        // no attempt is recorded.
        Do("network off");
        Do("click btnEnviar");
        Assert.Equal(Device.GetString(Resource.String.msgConectividad), LastToast());
        Do("wait");
        Assert.Null(Dialog());
        Assert.Equal(antes, Intentos());
    }

    [Fact]
    public void RecargarOkShowsItsLayout()
    {
        // The activity is started directly, without going through a payment.
        Do("start recargarOk");
        Until(() => Device.Top is recargarOk);
        Assert.Contains("Recarga realizada con éxito", Shell.Screen());
    }
}

/// <summary>GCM: registration at start and on token refresh, and push messages as notifications.</summary>
public class PushTests : AppTest
{
    public PushTests(AppFixture app) : base(app)
    {
    }

    static string TokenGuardado()
    {
        // A NullReferenceException from getToken counts as no saved token, so Registrado reads
        // false instead of throwing.
        try { return new md_carrito().getToken(); }
        catch (NullReferenceException) { return null; }
    }

    static void OlvidarRegistro()
    {
        var db = new SQLiteConnection(Path.Combine(Environment.GetEnvironmentVariable("HOME"), "Documents", "tienda.db"));
        // Replacing the saved token and clearing the topics makes Registrado false until a refresh
        // registers again.
        db.Execute("UPDATE cls_token SET token = 'viejo'");
        lock (Device.Topics) Device.Topics.Clear();
    }

    static bool Registrado()
    {
        // Registration counts only when the saved token equals the device token and the
        // /topics/global subscription exists.
        lock (Device.Topics) return TokenGuardado() == Device.Token && Device.Topics.Contains("/topics/global");
    }

    [Fact]
    public void TheStartAndATokenRefreshRegisterTheTokenAndTheGlobalTopic()
    {
        Launch();
        Do("back");
        // Registration runs asynchronously after start, so the test polls for it.
        Until(Registrado);

        OlvidarRegistro();
        Assert.False(Registrado());
        Do("tokenrefresh");
        Until(Registrado);
    }

    [Fact]
    public void APushBecomesANotificationThatOpensPedidoOkWithTheText()
    {
        Launch();
        Android.App.Notification n = null;
        // Each push is awaited until it is the last notification. The loop leaves n holding the
        // second notification, whose title is app_name.
        foreach (var texto in new[] { "Su pedido fue recibido", "Su pedido va en camino" })
        {
            Do("push " + texto);
            Until(() => { lock (Device.Notifications) return (n = Device.Notifications.LastOrDefault())?.Text == texto; });
        }
        Assert.Equal((Device.GetString(Resource.String.app_name), "Su pedido va en camino"), (n.Title, n.Text));

        // Tapping the notification opens pedidoOk with the latest text, and afterwards no
        // notification remains.
        Do("notification");
        Until(() => Device.Top is pedidoOk);
        Assert.Equal("Su pedido va en camino", Text("txtMensaje"));
        lock (Device.Notifications) Assert.Empty(Device.Notifications);
    }
}
