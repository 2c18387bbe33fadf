/*
 * Data shapes exchanged with the API as JSON: a patient, the session returned after SMS
 * verification (patient token, web app token, base URL), an SMS code paired with its provisional
 * token, and the device registration for notifications.
 */
namespace JalreVel.Models
{
	public enum TipoAccion { Login, Registro }

	public class Paciente
	{
		public string Nombre { get; set; }
		public string Telefono { get; set; }
	}

	public class PostLoginRegistroApp
	{
		public string TokenPaciente { get; set; }
		public string TokenWebApp { get; set; }
		public string UrlBase { get; set; }
	}

	public class CodSmsTokenTemp
	{
		public string CodSms { get; set; }
		public string TokenTemp { get; set; }
	}

	public class RegistroPacienteOnline
	{
		public CodSmsTokenTemp CodSmsTokenTemp { get; set; }
		public Paciente Paciente { get; set; }
	}

	public class DeviceRegistration
	{
		public DeviceRegistration(string handle)
		{
			Handle = handle;
		}

		public string Handle { get; set; }
	}

	public class NotificationsRegister
	{
		public DeviceRegistration deviceUpdate { get; set; }
		public string TokenAppPaciente { get; set; }
		public string RegistrationId { get; set; }
	}
}
