/*
 * Checks the SMS code the user types and signs them in. When BetweenPages marks a registration in
 * progress, the code, the temporary token and the filled-in patient go to CompletarRegistroApp.
 * Otherwise the code and the token go to ComprobarCodigoSmsTokenApp. Either result is stored as
 * login data, the device is registered for notifications on a best-effort basis, and
 * NavegadorWebPage replaces the stack. SetEnabled locks the form while requests run.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using JalreVel.Peticiones;
using System;
using Xamarin.Forms;

namespace JalreVel.Views
{
	public partial class SmsVerificationPage : ContentPage
	{
		public SmsVerificationPage()
		{
			InitializeComponent();
            GrdFondo.BackgroundColor = Configuracion.ColorOscuroColor;
            TxbCodigo.TextColor = Configuracion.ColorAcentoColor;
			BtnContinuar.BackgroundColor = Configuracion.ColorAcentoColor;
            BtnContinuar.TextColor = Configuracion.ColorContrasteColor;
            TxbTitulo.TextColor = Configuracion.ColorAcentoColor;
            IndicadorEspera.Color = Configuracion.ColorAcentoColor;
		}

        protected override void OnAppearing()
        {
            // Each appearance starts with an empty code box.
            TxbCodigo.Text = "";
        }

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            return true;
        }

		async void BtnContinuar_Clicked (object sender, EventArgs args)
		{
            // Empty input is ignored, and the IsEnabled check drops taps that arrive while a
            // request is still running.
            if (TxbCodigo.Text != null && TxbCodigo.Text != "" && BtnContinuar.IsEnabled)
            {
                try
                {
                    SetEnabled(false);
                    if (BetweenPages.AccionEnProgreso == TipoAccion.Registro)
                    {
                        await Configuracion.SetupDatosLogin(
                            await PeticionesApi.CompletarRegistroApp(new RegistroPacienteOnline()
                            {
                                CodSmsTokenTemp = new CodSmsTokenTemp()
                                {
                                    CodSms = TxbCodigo.Text,
                                    TokenTemp = BetweenPages.TokenProvisional
                                },
                                Paciente = BetweenPages.PacienteRellenado
                            })
                        );
                    }
                    else {
                        // Any action other than Registro, such as a login, only checks the code
                        // against the temporary token.
                        await Configuracion.SetupDatosLogin(
                            await PeticionesApi.ComprobarCodigoSmsTokenApp(new CodSmsTokenTemp()
                            {
                                CodSms = TxbCodigo.Text,
                                TokenTemp = BetweenPages.TokenProvisional
                            })
                        );
                    }

                    // Registration failures are swallowed, so the user is signed in even if
                    // notifications are not set up.
                    try
                    {
                        await Configuracion.SetRegistrationId(
                            await PeticionesApi.RegistrarDispositivoNotificaciones(new NotificationsRegister()
                            {
                                deviceUpdate = new DeviceRegistration(Configuracion.DeviceToken),
                                TokenAppPaciente = Configuracion.TokenPaciente,
                                RegistrationId = Configuracion.RegistrationId
                            })
                        );
                    }
                    catch { }

                    Auxiliares.ClearStackPanelAndNavigateFirst(new NavegadorWebPage(), Navigation);
                }
                catch (Exception e)
                {
                    // On a rejected code or a failed request, the user stays here with the typed
                    // code and can try again.
                    await DisplayAlert("Oops!", e.Message, "Aceptar");
                }
                finally
                {
                    // Runs after navigation too, so the controls are re-enabled on every path.
                    SetEnabled(true);
                }
            }
		}

		/// <summary>
		/// Passing false disables the button and the code box and shows the spinner, and passing
		/// true reverses all three.
		/// </summary>
		void SetEnabled(bool enabled) {
			BtnContinuar.IsEnabled = enabled;
			TxbCodigo.IsEnabled = enabled;
			IndicadorEspera.IsVisible = !enabled;
		}
	}
}
