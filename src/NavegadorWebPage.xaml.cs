/*
 * Shows the web app in a CustomWebView opened at UrlBase plus TokenWebApp, and steers the app by
 * the URLs the view navigates to. An unauthorized redirect hands over to RenovadorTokenPage, which
 * later builds a fresh instance of this page. A logout redirect, or repeated unauthorized
 * redirects, wipes the stored login data and opens LoginPage. The static counter links these
 * instances together.
 */
using JalreVel.Helpers;
using JalreVel.Models;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace JalreVel.Views
{
	public partial class NavegadorWebPage : ContentPage
	{
        /// <summary>
        /// Static, so the count survives the new page instances created on each renewal; reset
        /// by another portal page or when the login data is cleared.
        /// </summary>
        private static int VecesReloaded = 0;
        /// <summary>
        /// OnAppearing can run more than once per instance, and this flag keeps the grid to a
        /// single web view.
        /// </summary>
        private bool loaded = false;
		public NavegadorWebPage()
		{
			InitializeComponent();
            NavigationPage.SetHasNavigationBar(this, false);
            grdFondo.BackgroundColor = Configuracion.ColorAcentoColor;

		}

        protected override bool OnBackButtonPressed()
        {
            base.OnBackButtonPressed();
            // Returning true marks the hardware back press as handled, so it never leaves this
            // page.
            return true;
        }

        protected override void OnAppearing()
        {
            if (!loaded)
            {
                var browser = new CustomWebView();
                browser.Navigating += WebBrowserNavigating;
                browser.Source = string.Format("{0}{1}", Configuracion.UrlBase, Configuracion.TokenWebApp);
                grdNavegador.Children.Add(browser);
                loaded = true;
            }
        }

        async void WebBrowserNavigating(object sender, WebNavigatingEventArgs e)
        {
            if (e.Url == string.Format("{0}unauthorized", Configuracion.UrlBase))
            {
                // Allows three renewals in a row; the fourth unauthorized redirect clears the login
                // data and sends the user to sign-in.
                if (VecesReloaded < 3)
                {
                    VecesReloaded += 1;
                    Auxiliares.ClearStackPanelAndNavigateFirst(new RenovadorTokenPage(), Navigation);
                }
                else {
                    await CleanAndNavigateLogin();
                }
            }
            else if (e.Url == string.Format("{0}logout", Configuracion.UrlBase))
            {
                await CleanAndNavigateLogin();
            }
            else if (e.Url != string.Format("{0}{1}", Configuracion.UrlBase, Configuracion.TokenWebApp))
            {
                // Any other page resets the allowance. The start URL is left out because each
                // renewal reloads it, so two unauthorized redirects with only start-page loads
                // between them leave the count at 2.
                VecesReloaded = 0;
            }
        }

        async Task CleanAndNavigateLogin() {
            await CleanConfig();
            // Reset so the next signed-in session starts with all three renewals available.
            VecesReloaded = 0;
            Auxiliares.ClearStackPanelAndNavigateFirst(new LoginPage(), Navigation);
        }

        private async static Task CleanConfig() {
            // Overwrites the tokens and base URL of the login record, and the registration id,
            // with empty strings.
            await Configuracion.SetupDatosLogin(new PostLoginRegistroApp() { TokenPaciente = "", TokenWebApp = "", UrlBase = "" });
            await Configuracion.SetRegistrationId("");
        }
	}
}
