/*
 * Starts login or registration from the phone number. The API returns a provisional token, which
 * is kept in BetweenPages with the chosen action before the SMS verification page opens. Any
 * failure shows an alert and stays on this page.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using JalreVel.Peticiones;
using System;
using Xamarin.Forms;

namespace JalreVel.Views
{
	public partial class LoginPage : ContentPage
	{
		public LoginPage()
		{
			InitializeComponent();
			NavigationPage.SetHasNavigationBar(this, false);
		}

		async void BtnAcceder_Clicked(object sender, EventArgs args)
		{
			// An empty phone box does nothing.
			if (!string.IsNullOrEmpty(TxbTelefono.Text))
			{
				try
				{
					// Both buttons share this handler, and the sender picks the action.
					if (sender == BtnRegistrarme)
					{
						BetweenPages.PacienteRellenado = new Paciente() { Telefono = TxbTelefono.Text, Nombre = TxbNombre.Text };
						BetweenPages.TokenProvisional = await PeticionesApi.RegistroApp(BetweenPages.PacienteRellenado);
						BetweenPages.AccionEnProgreso = TipoAccion.Registro;
					}
					else
					{
						BetweenPages.TokenProvisional = await PeticionesApi.LoginApp(TxbTelefono.Text);
						BetweenPages.AccionEnProgreso = TipoAccion.Login;
					}
					await Navigation.PushAsync(new SmsVerificationPage());
				}
				catch (Exception e)
				{
					await DisplayAlert("Oops!", e.Message, "Aceptar");
				}
			}
		}
	}
}
