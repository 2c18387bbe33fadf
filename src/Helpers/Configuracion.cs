/*
 * Keeps the API address, theme colors and the session values, storing tokens, base URL and
 * registration id in Application.Current.Properties and saving them after each change. The getters
 * read those entries fresh on every access, so they reflect whatever was last stored.
 */
using JalreVel.Models;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalreVel.Helpers
{
	public static class Configuracion
	{
		public static string UrlApi { get; set; } = "http://localhost:5080/api/";
		public static Color ColorAcentoColor => Color.Teal;
		public static Color ColorContrasteColor => Color.White;
		public static Color ColorOscuroColor => Color.DarkSlateGray;

		public static string TokenPaciente => Leer("TokenPaciente");
		public static string TokenWebApp => Leer("TokenWebApp");
		public static string UrlBase => Leer("UrlBase");
		public static string RegistrationId => Leer("RegistrationId");

		public static string DeviceToken { get; set; } = "";

		public static async Task SetupDatosLogin(PostLoginRegistroApp datos)
		{
			Application.Current.Properties["TokenPaciente"] = datos.TokenPaciente;
			Application.Current.Properties["TokenWebApp"] = datos.TokenWebApp;
			Application.Current.Properties["UrlBase"] = datos.UrlBase;
			await Application.Current.SavePropertiesAsync();
		}

		public static async Task SetRegistrationId(string registrationId)
		{
			Application.Current.Properties["RegistrationId"] = registrationId;
			await Application.Current.SavePropertiesAsync();
		}

		/// <summary>
		/// A missing key gives an empty string rather than null, and App compares TokenPaciente
		/// with "" to choose the login page.
		/// </summary>
		static string Leer(string clave) => Application.Current.Properties.TryGetValue(clave, out var valor) ? (string)valor : "";
	}
}
