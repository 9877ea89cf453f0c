using System.Diagnostics;
using AndroidHost;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using solnoTra.Server;
using Xunit;

namespace solnoTra.Tests;

/// <summary>The back end replacement on a free loopback port, a fresh HOME and the booted device.</summary>
public class AppFixture : IDisposable
{
    public readonly WebApplication Server;

    public AppFixture()
    {
        var home = Directory.CreateTempSubdirectory("solnotra-home-").FullName;
        Directory.CreateDirectory(Path.Combine(home, "Documents"));
        Environment.SetEnvironmentVariable("HOME", home);
        Server = BackEnd.Create(new[] { "--urls", "http://127.0.0.1:0" });
        Server.StartAsync().Wait();
        Environment.SetEnvironmentVariable("IPSERVIDOR", Server.Urls.First());
        Device.Boot(typeof(md_carrito).Assembly);
    }

    public void Dispose() => Server.StopAsync().Wait();
}

[CollectionDefinition("app")]
public class AppCollection : ICollectionFixture<AppFixture>
{
}

/// <summary>Drives the app as the device shell does; each test starts from the launcher.</summary>
[Collection("app")]
public abstract class AppTest
{
    protected readonly AppFixture App;

    protected AppTest(AppFixture app)
    {
        App = app;
        Device.Network = true;
        Device.Position = null;
        lock (Device.Stack) Device.Stack.Clear();
        lock (Device.Dialogs) Device.Dialogs.Clear();
        lock (Device.Toasts) Device.Toasts.Clear();
        lock (Device.Notifications) Device.Notifications.Clear();
    }

    /// <summary>Starts the app as the launcher does and waits for its first screen.</summary>
    protected void Launch()
    {
        Device.Launch();
        Until(() => Device.Top is activity_main);
        Device.RunUntilQuiet();
    }

    protected static void Do(string command)
    {
        Shell.Execute(command);
        Device.RunUntilQuiet();
    }

    protected static void Until(Func<bool> condition) => Assert.True(Device.RunUntil(condition, 20000), "timed out:\n" + Shell.Screen());

    protected static T View<T>(string id) where T : Android.Views.View => Shell.Find<T>(id);

    protected static string Text(string id) => View<Android.Widget.TextView>(id).Text;

    protected static string LastToast()
    {
        lock (Device.Toasts) return Device.Toasts.LastOrDefault();
    }

    protected static Android.App.AlertDialog Dialog() => Shell.TopDialog() as Android.App.AlertDialog;

    /// <summary>Runs `accion` while md_carrito instances created meanwhile point at `direccion`.</summary>
    protected static void ConServidor(string direccion, Action accion)
    {
        var antes = Environment.GetEnvironmentVariable("IPSERVIDOR");
        Environment.SetEnvironmentVariable("IPSERVIDOR", direccion);
        try { accion(); }
        finally { Environment.SetEnvironmentVariable("IPSERVIDOR", antes); }
    }

    /// <summary>
    /// Runs `accion` while the replacement holds requests to `ruta`: the request must go out off
    /// the UI thread, so the progress dialog shows while its answer is held.
    /// </summary>
    protected static void FueraDelHiloUi(string ruta, Action accion)
    {
        using var peticiones = new Peticiones(ruta);
        accion();
        Until(() => peticiones.Total == 1);
        Assert.Equal(0, peticiones.Terminadas);
        Assert.IsType<Android.App.ProgressDialog>(Shell.TopDialog());
    }

    private static readonly Lazy<string> paginaDeError = new(() =>
    {
        var app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
        app.Run(c => c.Response.WriteAsync("<html><body>Error interno</body></html>"));
        app.StartAsync().Wait();
        return app.Urls.First();
    });

    /// <summary>A back end that answers every request with 200 and an HTML error page.</summary>
    protected static string PaginaDeError => paginaDeError.Value;
}

/// <summary>Watches the replacement's requests for one path (counting them, holding them until released).</summary>
public sealed class Peticiones : IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>, IDisposable
{
    private readonly string ruta;
    private readonly ManualResetEventSlim soltar;
    private readonly List<IDisposable> subs = new();
    public int Total, Terminadas, Estado;

    public Peticiones(string ruta, bool esperar = true)
    {
        this.ruta = ruta;
        soltar = new ManualResetEventSlim(!esperar);
        subs.Add(DiagnosticListener.AllListeners.Subscribe(this));
    }

    public void Soltar() => soltar.Set();

    public void OnNext(DiagnosticListener l)
    {
        if (l.Name == "Microsoft.AspNetCore")
            lock (subs) subs.Add(l.Subscribe(this));
    }

    public void OnNext(KeyValuePair<string, object> e)
    {
        if (e.Value is not HttpContext c || c.Request.Path.Value != ruta)
            return;
        if (e.Key.EndsWith("HttpRequestIn.Start"))
        {
            Interlocked.Increment(ref Total);
            soltar.Wait(20000);
        }
        else if (e.Key.EndsWith("HttpRequestIn.Stop"))
        {
            Estado = c.Response.StatusCode;
            Interlocked.Increment(ref Terminadas);
        }
    }

    public void OnCompleted() { }

    public void OnError(Exception error) { }

    public void Dispose()
    {
        soltar.Set();
        lock (subs) subs.ForEach(s => s.Dispose());
    }
}
