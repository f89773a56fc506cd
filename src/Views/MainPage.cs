/*
 * Start page with one label showing the app version from the injected provider.
 */
using Mobile.Interfaces;
using Xamarin.Forms;

namespace Mobile.Views
{
    public class MainPage : ContentPage
    {
        public MainPage(IParametroProvider parametroProvider)
        {
            Content = new Label { Text = $"Versão {parametroProvider.AppVersion}" };
        }
    }
}
