// Replacement for the app's PHP back end: the entry point. Starts the replacement on the
// loopback address given with --urls (default http://127.0.0.1:5080).
solnoTra.Server.BackEnd.Create(args).Run();
