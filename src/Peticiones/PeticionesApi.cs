/*
 * Posts each request as JSON through one shared HttpClient to UrlApi plus the calling method's
 * name, and parses the reply into the requested type. Renaming a public method changes its route.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading.Tasks;

namespace JalreVel.Peticiones
{
	public static class PeticionesApi
	{
		static readonly HttpClient cliente = new HttpClient();

		public static Task<string> LoginApp(string telefono) => Enviar<string>(telefono);
		public static Task<string> RegistroApp(Paciente paciente) => Enviar<string>(paciente);
		public static Task<PostLoginRegistroApp> ComprobarCodigoSmsTokenApp(CodSmsTokenTemp codigo) => Enviar<PostLoginRegistroApp>(codigo);
		public static Task<PostLoginRegistroApp> CompletarRegistroApp(RegistroPacienteOnline registro) => Enviar<PostLoginRegistroApp>(registro);
		public static Task<PostLoginRegistroApp> RenovarTokenWebApp(string tokenPaciente) => Enviar<PostLoginRegistroApp>(tokenPaciente);
		public static Task<string> RegistrarDispositivoNotificaciones(NotificationsRegister registro) => Enviar<string>(registro);

		static async Task<T> Enviar<T>(object cuerpo, [CallerMemberName] string llamada = "")
		{
			var respuesta = await cliente.PostAsync(Configuracion.UrlApi + llamada, new StringContent(JsonConvert.SerializeObject(cuerpo), Encoding.UTF8, "application/json"));
			var json = await respuesta.Content.ReadAsStringAsync();
			if (!respuesta.IsSuccessStatusCode)
			{
				// A failing status expects the body to be a JSON string, whose text becomes the
				// exception message that pages show in alerts.
				throw new Exception(JsonConvert.DeserializeObject<string>(json));
			}
			return JsonConvert.DeserializeObject<T>(json);
		}
	}
}
