// Stand-in for Xamarin.Forms' Android platform: it sets up the real core and writes the screen as text.
using Android.Content;
using Android.OS;
using System;
using System.Reflection;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    public static class Forms
    {
        public static void SetFlags(params string[] flags) => Device.SetFlags(flags);

        /// <summary>
        /// Both arguments are ignored here, while on Android Forms.Init uses the activity to set up
        /// its platform services.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = DispatchProxy.Create<IPlatformServices, Servicos>();
            DependencyService.RegisterSingleton(DispatchProxy.Create<ISystemResourcesProvider, Servicos>());
        }

        // Android, no theme, main-thread calls run at once, empty system resources; nothing else is reached.
        private class Servicos : DispatchProxy
        {
            protected override object Invoke(MethodInfo metodo, object[] args)
            {
                switch (metodo.Name)
                {
                    case "get_IsInvokeRequired": return false;
                    case "get_RuntimePlatform": return Device.Android;
                    case "get_RequestedTheme": return OSAppTheme.Unspecified;
                    case "GetAssemblies": return AppDomain.CurrentDomain.GetAssemblies();
                    case "GetSystemResources": return new ResourceDictionary();
                    case "BeginInvokeOnMainThread": ((Action)args[0])(); return null;
                    default: throw new NotSupportedException(metodo.Name);
                }
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        /// <summary>
        /// These values are stored but not used here, while on Android Forms inflates these layouts
        /// for the toolbar and tabs.
        /// </summary>
        public static int ToolbarResource { get; set; }
        public static int TabLayoutResource { get; set; }

        // Writes the main page's labels' text.
        protected void LoadApplication(Application application)
        {
            Application.SetCurrentApplication(application);
            foreach (var elemento in application.MainPage.Descendants())
                if (elemento is Label rotulo) Console.WriteLine(rotulo.Text);
        }
    }
}
