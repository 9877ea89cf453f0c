// The host's part, as the Android launcher: boots the device stand-in with the app, starts its
// MainLauncher activity and hands the screen to the device shell (one command a line). The app's
// log (Console) goes to standard error, as logcat would.
var screen = System.Console.Out;
System.Console.SetOut(System.Console.Error);
AndroidHost.Device.Boot(typeof(solnoTra.md_carrito).Assembly);
AndroidHost.Device.Launch();
AndroidHost.Shell.Run(System.Console.In, screen);
