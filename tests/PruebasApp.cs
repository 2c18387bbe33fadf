/*
 * Runs the real pages end to end against the in-memory API server and console platform. The tests
 * type into entries, raise clicks and web view navigations, then poll until an expected page or
 * alert appears. Shared services start once in the static constructor, and each test instance
 * first empties stored properties. The static fields hold the last page to appear and the last
 * alert message.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using JalreVel.Stubs;
using JalreVel.Views;
using System;
using System.Threading;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace JalreVel.Tests
{
	public class PruebasApp
	{
		static string alerta;
		static Page mostrada;

		static PruebasApp()
		{
			ServidorApi.Iniciar("http://localhost:5081");
			Configuracion.UrlApi = "http://localhost:5081/api/";
			Plataforma.Iniciar();
			// Records each alert's message so tests can wait on it, while Plataforma's own
			// subscriber still answers the alert.
			MessagingCenter.Subscribe<Page, AlertArguments>(typeof(PruebasApp), Page.AlertSignalName, (pagina, argumentos) => alerta = argumentos.Message);
		}

		public PruebasApp()
		{
			Application.Current?.Properties.Clear();
			Application.Current?.SavePropertiesAsync().Wait();
		}

		[Fact]
		public void RegistroPortalSalidaYAcceso()
		{
			Iniciar<LoginPage>();
			var portal = Entrar("BtnRegistrarme", "611111111");
			Assert.Equal("http://localhost:5081/portal/" + Configuracion.TokenWebApp, ((UrlWebViewSource)Web(portal).Source).Url);
			Assert.NotEqual("", Configuracion.RegistrationId);
			Assert.True(portal.SendBackButtonPressed());
			var tokenPaciente = Configuracion.TokenPaciente;

			Navegar(portal, "logout");
			var login = Esperar<LoginPage>();
			Assert.Equal("", Configuracion.TokenPaciente);
			Enviar(login, "TxbTelefono", "600000000", "BtnAcceder");
			Esperar(() => alerta == "No hay ningún paciente con ese teléfono.");
			Assert.Same(login, mostrada);

			Enviar(login, "TxbTelefono", "611111111", "BtnAcceder");
			var sms = Esperar<SmsVerificationPage>();
			Enviar(sms, "TxbCodigo", "mal", "BtnContinuar");
			Esperar(() => alerta == "El código no es correcto." && sms.FindByName<Button>("BtnContinuar").IsEnabled);
			Assert.Same(sms, mostrada);
			// The code is read from the server stub's SMS table, using the provisional token the
			// app kept.
			Enviar(sms, "TxbCodigo", ServidorApi.Sms[BetweenPages.TokenProvisional].Codigo, "BtnContinuar");
			Esperar<NavegadorWebPage>();
			Assert.Equal(tokenPaciente, Configuracion.TokenPaciente);
		}

		[Fact]
		public async Task SesionGuardadaYUnauthorized()
		{
			Iniciar<LoginPage>();
			Entrar("BtnRegistrarme", "622222222");
			var tokenWebApp = Configuracion.TokenWebApp;
			// Nothing listens on port 1, so the renewal request fails and its alert mentions that
			// address. The portal is expected once the real address is restored.
			Configuracion.UrlApi = "http://localhost:1/api/";
			Iniciar<RenovadorTokenPage>();
			Esperar(() => alerta?.Contains("localhost:1") == true);
			Configuracion.UrlApi = "http://localhost:5081/api/";
			var portal = Esperar<NavegadorWebPage>();
			// Each unauthorized navigation should renew the web app token, so every round first
			// checks that the token changed. Round 3 navigates to citas instead of the token path.
			for (var veces = 0; veces < 6; veces++)
			{
				Assert.NotEqual(tokenWebApp, Configuracion.TokenWebApp);
				tokenWebApp = Configuracion.TokenWebApp;
				Navegar(portal, veces == 3 ? "citas" : tokenWebApp);
				Navegar(portal, "unauthorized");
				portal = Esperar<NavegadorWebPage>();
			}
			Navegar(portal, "unauthorized");
			Esperar<LoginPage>();

			Navegar(Entrar("BtnAcceder", "622222222"), "unauthorized");
			Esperar<NavegadorWebPage>();

			// The server does not know this patient token, so renewal answers with an expired
			// session, and that should lead back to login.
			await Configuracion.SetupDatosLogin(new PostLoginRegistroApp() { TokenPaciente = "caducado" });
			Iniciar<RenovadorTokenPage>();
			Esperar<LoginPage>();
		}

		static void Iniciar<T>()
		{
			var app = new App();
			Assert.IsType<T>(((NavigationPage)app.MainPage).CurrentPage);
			app.PageAppearing += (sender, pagina) => mostrada = pagina;
			Plataforma.Mostrar(app);
		}

		static NavegadorWebPage Entrar(string boton, string telefono)
		{
			Enviar(Esperar<LoginPage>(), "TxbTelefono", telefono, boton);
			Enviar(Esperar<SmsVerificationPage>(), "TxbCodigo", ServidorApi.Sms[BetweenPages.TokenProvisional].Codigo, "BtnContinuar");
			return Esperar<NavegadorWebPage>();
		}

		static void Enviar(Page pagina, string entrada, string texto, string boton)
		{
			pagina.FindByName<Entry>(entrada).Text = texto;
			((IButtonController)pagina.FindByName<Button>(boton)).SendClicked();
		}

		static T Esperar<T>()
		{
			Esperar(() => mostrada is T);
			return (T)(object)mostrada;
		}

		static void Esperar(Func<bool> condicion)
		{
			// Polls up to 100 times at 50 ms, about five seconds, then asserts once more so that a
			// timeout fails the test.
			for (var intentos = 0; intentos < 100 && !condicion(); intentos++)
			{
				Thread.Sleep(50);
			}
			Assert.True(condicion());
		}

		static WebView Web(Page portal) => (WebView)portal.FindByName<Grid>("grdNavegador").Children[0];

		static void Navegar(Page portal, string destino)
		{
			// Cleared first so that the following Esperar only sees a page shown after this
			// navigation.
			mostrada = null;
			((IWebViewController)Web(portal)).SendNavigating(new WebNavigatingEventArgs(WebNavigationEvent.NewPage, null, Configuracion.UrlBase + destino));
		}
	}
}
