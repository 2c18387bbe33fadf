// Stands in for the phone platform, playing its renderer on the console.
using System.Reflection;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace JalreVel.Stubs
{
	public class Plataforma : IPlatformServices, ISystemResourcesProvider, IDeserializer
	{
		IDictionary<string, object> propiedades = new Dictionary<string, object>();

		public static void Iniciar()
		{
			var plataforma = new Plataforma();
			Device.PlatformServices = plataforma;
			DependencyService.RegisterSingleton<ISystemResourcesProvider>(plataforma);
			DependencyService.RegisterSingleton<IDeserializer>(plataforma);
			MessagingCenter.Subscribe<Page, AlertArguments>(plataforma, Page.AlertSignalName, (pagina, alerta) =>
			{
				Console.WriteLine($"{alerta.Title} {alerta.Message}");
				alerta.SetResult(true);
			});
		}

		public static void Mostrar(Application app)
		{
			var navegacion = (NavigationPage)app.MainPage;
			void Mostrar()
			{
				Console.WriteLine(navegacion.CurrentPage.GetType().Name);
				navegacion.CurrentPage.IsPlatformEnabled = true;
				navegacion.CurrentPage.SendAppearing();
			}
			navegacion.PropertyChanged += (sender, e) => { if (e.PropertyName == "CurrentPage") Mostrar(); };
			Mostrar();
		}

		public bool IsInvokeRequired => false;
		public OSAppTheme RequestedTheme => default;
		public string RuntimePlatform => Device.Android;
		/// <summary>
		/// Runs the action at once on the calling thread, unlike Xamarin.Forms platforms, which
		/// queue it on the UI thread.
		/// </summary>
		public void BeginInvokeOnMainThread(Action action) => action();
		public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();
		public double GetNamedSize(NamedSize tamano, Type tipo, bool antiguo) => 14;
		public Ticker CreateTicker() => null;
		public string GetHash(string texto) => null;
		public string GetMD5Hash(string texto) => null;
		public Color GetNamedColor(string nombre) => default;
		public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancelacion) => null;
		public IIsolatedStorageFile GetUserStoreForApplication() => null;
		public SizeRequest GetNativeSize(VisualElement vista, double ancho, double alto) => default;
		public void OpenUriAction(Uri uri) { }
		/// <summary>
		/// Timers never fire here, unlike Xamarin.Forms, which calls the callback at each interval
		/// while it returns true.
		/// </summary>
		public void StartTimer(TimeSpan intervalo, Func<bool> accion) { }
		public void QuitApplication() { }

		public IResourceDictionary GetSystemResources() => new ResourceDictionary();

		public Task<IDictionary<string, object>> DeserializePropertiesAsync() => Task.FromResult(propiedades);

		public Task SerializePropertiesAsync(IDictionary<string, object> nuevas)
		{
			propiedades = new Dictionary<string, object>(nuevas);
			return Task.CompletedTask;
		}
	}
}
