/*
 * Resets navigation so a given page becomes the only page left, and keeps static fields through
 * which pages pass login or registration state along.
 */
using JalreVel.Models;
using Xamarin.Forms;

namespace JalreVel.Helpers
{
	public static class Auxiliares
	{
		public static async void ClearStackPanelAndNavigateFirst(Page page, INavigation navigation)
		{
			navigation.InsertPageBefore(page, navigation.NavigationStack[0]);
			await navigation.PopToRootAsync();
		}
	}

	public static class BetweenPages
	{
		public static TipoAccion AccionEnProgreso;
		public static string TokenProvisional;
		public static Paciente PacienteRellenado;
	}

	public class CustomWebView : WebView
	{
	}
}
