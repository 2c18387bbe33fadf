/*
 * Renews the web-app token from the stored patient token as soon as the page shows and saves it.
 * It then tries to re-register the device for notifications and opens a new NavegadorWebPage. On
 * error, it either sends the user to LoginPage or retries after an alert.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using System;
using JalreVel.Peticiones;
using Xamarin.Forms;

namespace JalreVel.Views
{
	public partial class RenovadorTokenPage : ContentPage
	{
		public RenovadorTokenPage()
		{
			InitializeComponent();
            labelAcceder.TextColor = Configuracion.ColorContrasteColor;
            IndicadorEspera.Color = Configuracion.ColorContrasteColor;
            grdFondo.BackgroundColor = Configuracion.ColorAcentoColor;
            NavigationPage.SetHasNavigationBar(this, false);
		}

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Back presses are consumed, so the user cannot leave while a renewal is running.
            return true;
        }

		/// <summary>
		/// Renewal starts as soon as the page shows, and again after an error's alert.
		/// </summary>
		protected override async void OnAppearing()
		{
            try
            {
                // The result is saved first because the registration below reads its token and id
                // back from Configuracion.
                await Configuracion.SetupDatosLogin(
                    await PeticionesApi.RenovarTokenWebApp(Configuracion.TokenPaciente)
                );
                // A failed notification registration is ignored, so it cannot block the return to
                // the browser.
                try{
                await Configuracion.SetRegistrationId(
                    await PeticionesApi.RegistrarDispositivoNotificaciones(new NotificationsRegister(){
                            deviceUpdate = new DeviceRegistration(Configuracion.DeviceToken),
                            TokenAppPaciente = Configuracion.TokenPaciente,
                            RegistrationId = Configuracion.RegistrationId
                        })
                );
                } catch {}

				Auxiliares.ClearStackPanelAndNavigateFirst(new NavegadorWebPage(), Navigation);
            }
            catch (Exception e)
            {
				// Only this exact message sends the user to sign-in; any other error shows an
				// alert and retries.
				if (e.Message == "La sesión ha expirado.") {
					Auxiliares.ClearStackPanelAndNavigateFirst(new LoginPage(), Navigation);
				} else {
					await DisplayAlert("Oops!", e.Message, "Aceptar");
					// Calls itself without awaiting, so retries repeat until a renewal succeeds or
					// the session-expired message arrives.
					OnAppearing();
				}
            }
		}
	}
}
