/*
 * Prism application that registers ParametroProvider as the one shared IParametroProvider and,
 * once initialized, shows MainPage wrapped in a NavigationPage.
 */
using Mobile.Interfaces;
using Mobile.Views;
using Prism;
using Prism.Ioc;
using Prism.Unity;
using Xamarin.Forms;

namespace Mobile
{
    public class App : PrismApplication
    {
        // Screen size in dp and density, set by MainActivity.
        public static int DisplayScreenWidth { get; set; }
        public static int DisplayScreenHeight { get; set; }
        public static float DisplayScaleFactor { get; set; }

        public App(IPlatformInitializer initializer) : base(initializer)
        {
        }

        protected override void RegisterTypes(IContainerRegistry containerRegistry)
        {
            containerRegistry.RegisterSingleton<IParametroProvider, ParametroProvider>();
        }

        protected override void OnInitialized()
        {
            // Resolving MainPage through the container, rather than with new, lets the container
            // fill its IParametroProvider parameter with the instance registered above.
            MainPage = new NavigationPage(Container.Resolve<MainPage>());
        }
    }
}
