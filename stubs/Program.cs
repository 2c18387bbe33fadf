/*
 * Runs the app on the console against the in-memory API server.
 */
using JalreVel;
using JalreVel.Stubs;

ServidorApi.Iniciar("http://localhost:5080");
Plataforma.Iniciar();
Plataforma.Mostrar(new App());
Console.ReadLine();
