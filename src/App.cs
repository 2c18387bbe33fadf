/*
 * Opens login when no patient token is stored, else the token renewal page.
 */
using JalreVel.Helpers;
using JalreVel.Views;
using Xamarin.Forms;

namespace JalreVel
{
	public class App : Application
	{
		public App()
		{
			MainPage = new NavigationPage(Configuracion.TokenPaciente == "" ? new LoginPage() : (Page)new RenovadorTokenPage());
		}
	}
}
