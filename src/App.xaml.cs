/*
 * Chooses the first page at startup from two saved preferences. A stored token plus an
 * accepted-terms flag opens MainPage; anything else opens a LoginPage inside a NavigationPage.
 * OnStart then awaits Utility.VersionCheck.
 */
using Connect.Driver.Model;
using Connect.Driver.View;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : Application
    {
        public App()
        {
            InitializeComponent();

            // A kept login, with the terms accepted, opens the app without logging in again.
            if (!string.IsNullOrEmpty(Preferences.Get("_TOKEN", "")) && Preferences.Get("Terms&Cond", 0) == 1)
            {
                MainPage = new MainPage();
            }
            else
            {
                MainPage = new NavigationPage(new LoginPage());
            }
        }

        protected override async void OnStart()
        {
            await Utility.VersionCheck();
        }
    }
}
