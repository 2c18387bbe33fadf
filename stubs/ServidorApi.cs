// Stands in for the patient API server, in memory; it prints each SMS.
using JalreVel.Models;
using Microsoft.AspNetCore.Mvc;

namespace JalreVel.Stubs
{
	public static class ServidorApi
	{
		public static readonly Dictionary<string, (string Codigo, Paciente Paciente)> Sms = new();
		static readonly Dictionary<string, Paciente> pacientes = new();
		static string urlBase;

		public static void Iniciar(string url)
		{
			urlBase = url + "/portal/";
			var app = WebApplication.Create(new[] { "--Logging:LogLevel:Default=Warning" });
			app.MapPost("/api/LoginApp", ([FromBody] string telefono) =>
			{
				var paciente = pacientes.Values.FirstOrDefault(p => p.Telefono == telefono);
				return paciente == null ? Error("No hay ningún paciente con ese teléfono.") : EnviarSms(paciente);
			});
			app.MapPost("/api/RegistroApp", (Paciente paciente) => EnviarSms(paciente));
			app.MapPost("/api/ComprobarCodigoSmsTokenApp", (CodSmsTokenTemp codigo) => Comprobar(codigo, null));
			app.MapPost("/api/CompletarRegistroApp", (RegistroPacienteOnline registro) => Comprobar(registro.CodSmsTokenTemp, registro.Paciente));
			app.MapPost("/api/RenovarTokenWebApp", ([FromBody] string tokenPaciente) =>
				pacientes.ContainsKey(tokenPaciente) ? Results.Ok(Sesion(tokenPaciente)) : Error("La sesión ha expirado."));
			app.MapPost("/api/RegistrarDispositivoNotificaciones", (NotificationsRegister registro) =>
				!pacientes.ContainsKey(registro.TokenAppPaciente) ? Error("La sesión ha expirado.")
				: Results.Ok(string.IsNullOrEmpty(registro.RegistrationId) ? Nuevo() : registro.RegistrationId));
			app.Urls.Add(url);
			app.StartAsync().Wait();
		}

		static IResult EnviarSms(Paciente paciente)
		{
			var token = Nuevo();
			var codigo = Random.Shared.Next(10000).ToString("D4");
			Sms[token] = (codigo, paciente);
			Console.WriteLine($"SMS para {paciente.Telefono}: {codigo}");
			return Results.Ok(token);
		}

		static IResult Comprobar(CodSmsTokenTemp codigo, Paciente nuevo)
		{
			if (!Sms.TryGetValue(codigo.TokenTemp, out var sms) || sms.Codigo != codigo.CodSms)
			{
				return Error("El código no es correcto.");
			}
			var token = nuevo == null ? pacientes.FirstOrDefault(p => p.Value == sms.Paciente).Key : Nuevo();
			Sms.Remove(codigo.TokenTemp);
			pacientes[token] = nuevo ?? sms.Paciente;
			return Results.Ok(Sesion(token));
		}

		static PostLoginRegistroApp Sesion(string tokenPaciente) => new() { TokenPaciente = tokenPaciente, TokenWebApp = Nuevo(), UrlBase = urlBase };
		static string Nuevo() => Guid.NewGuid().ToString("N");
		static IResult Error(string mensaje) => Results.BadRequest(mensaje);
	}
}
