/*
 * Login screen that shows the app version on creation and, when login is pressed, stops with an
 * offline alert if there is no connection, or otherwise shows a loading overlay while the view
 * model's login runs.
 */
using Acr.UserDialogs;
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        public LoginPage()
        {
            InitializeComponent();
            lblVersion.Text = string.Format("Version: {0}", AppInfo.VersionString);
        }

        private async void Login_Clicked(object sender, EventArgs e)
        {
            if (Utility.IsInternet() == false)
            {
                await Utility.ShowOfflineAlert();
                return;
            }
            // MaskType.None leaves the page without a dimming mask behind the spinner.
            UserDialogs.Instance.ShowLoading("Loading", MaskType.None);
            await LoginViewModel.UserLogin(CompanyCode.Text, Username.Text, Password.Text);
            // The overlay closes only after the awaited login call returns.
            UserDialogs.Instance.HideLoading();
        }
    }
}
