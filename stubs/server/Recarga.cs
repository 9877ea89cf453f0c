// Replacement for the app's PHP back end: the base path /solnoTraRecarga (md_carrito.getUrlPagos),
// whose procesa.php charged the card and made the phone top-up. This is a billing stand-in that
// never approves: it answers cls_errores ({"codigo","mensaje"}), 400 when a field is missing,
// else a decline (402) with the reason in Spanish. Each attempt is kept in Estado.Recargas.
using System.Globalization;

namespace solnoTra.Server;

internal static class Recarga
{
    /// <summary>The fields datosRecarga sends (edIp is optional), with the name shown when one is missing.</summary>
    static readonly (string campo, string nombre)[] Requeridos =
    {
        ("edNumeroTarjeta", "número de tarjeta"), ("edMes", "mes de vencimiento"), ("edAno", "año de vencimiento"),
        ("edCVV", "código de seguridad"), ("edNombres", "nombres"), ("edApellidos", "apellidos"),
        ("edNumeroCC", "número de cédula"), ("edCiudad", "ciudad"), ("edDireccion", "dirección"),
        ("edTelefono", "teléfono"), ("edCorreo", "correo"), ("edNumeroCelular", "número de celular"),
        ("edValorRecarga", "valor de la recarga"), ("edIdOperador", "operador"), ("edTipoTarjeta", "tipo de tarjeta"),
    };

    public static void Mapear(WebApplication app)
    {
        app.MapPost("/solnoTraRecarga/procesa.php", async (HttpContext c) =>
        {
            var f = await BackEnd.Formulario(c);
            var (codigo, mensaje) = Procesar(f);
            string tarjeta = new string((f.Campo("edNumeroTarjeta") ?? "").Where(char.IsDigit).ToArray());
            lock (Estado.Cerrojo)
            {
                Estado.Recargas.Add(new IntentoRecarga
                {
                    Fecha = BackEnd.Ahora(), Celular = f.Campo("edNumeroCelular"), Valor = f.Campo("edValorRecarga"),
                    IdOperador = f.Campo("edIdOperador"), TipoTarjeta = f.Campo("edTipoTarjeta"),
                    UltimosDigitos = tarjeta.Length > 4 ? tarjeta[^4..] : tarjeta, Codigo = codigo, Mensaje = mensaje,
                });
            }
            return BackEnd.ComoJson(new { codigo, mensaje });
        });
    }

    static (int, string) Procesar(IFormCollection f)
    {
        // The phone sends 0 for an operator or amount it did not receive.
        var faltan = Requeridos.Where(r => f.Vacio(r.campo)
            || (r.campo is "edValorRecarga" or "edIdOperador" && !(f.Entero(r.campo) > 0))).Select(r => r.nombre).ToList();
        if (faltan.Count > 0) return (400, "Faltan datos para procesar la recarga: " + string.Join(", ", faltan) + ".");

        string numero = f.Campo("edNumeroTarjeta").Replace(" ", "").Replace("-", "");
        if (!numero.All(char.IsDigit) || numero.Length < 13 || numero.Length > 19 || !Luhn(numero))
            return (402, "Recarga rechazada: el número de tarjeta no es válido.");

        int? mes = f.Entero("edMes"), ano = f.Entero("edAno");
        if (ano is >= 0 and < 100) ano += 2000;
        if (mes is not (>= 1 and <= 12) || ano == null)
            return (402, "Recarga rechazada: la fecha de vencimiento no es válida.");
        var hoy = DateTime.Today;
        if (ano < hoy.Year || (ano == hoy.Year && mes < hoy.Month))
            return (402, "Recarga rechazada: la tarjeta está vencida.");

        string cvv = f.Campo("edCVV").Trim();
        if (!cvv.All(char.IsDigit) || cvv.Length is < 3 or > 4)
            return (402, "Recarga rechazada: el código de seguridad no es válido.");

        return (402, "Recarga rechazada: la entidad financiera no autorizó el pago de " +
            f.Entero("edValorRecarga").Value.ToString("N0", CultureInfo.InvariantCulture).Replace(',', '.') + " pesos.");
    }

    static bool Luhn(string numero)
    {
        int suma = 0;
        for (int i = 0; i < numero.Length; i++)
        {
            int d = numero[numero.Length - 1 - i] - '0';
            if (i % 2 == 1) { d *= 2; if (d > 9) d -= 9; }
            suma += d;
        }
        return suma % 10 == 0;
    }
}
