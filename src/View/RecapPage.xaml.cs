/*
 * Loads and shows recap entries for the driver held in Utility.driverData over the last fourteen
 * days. Each time the page appears it checks connectivity, then fetches the list through
 * RecapViewModel behind a loading overlay and binds it to RecapListView.
 */
using Acr.UserDialogs;
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RecapPage : ContentPage
    {
        private DriverModel driverData;

        public RecapPage()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception err) { System.Console.WriteLine(err); }
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // When offline, the alert is shown and the list is not loaded or refreshed.
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }

            // This runs on every appearance, so returning to the page reloads the list.
            await Initialize();
        }

        private async Task Initialize()
        {
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);

            this.driverData = Utility.driverData;

            string currentdt = Utility.newDate().ToString(Utility.d3), lastdt;
            // The window runs from fourteen days before now up to now, with both ends formatted by
            // Utility.d3.
            lastdt = Utility.newDate().AddDays(-14).ToString(Utility.d3);

            List<RecapModel> recapModel = await RecapViewModel.RecapList(driverData.UserId.ToString(), lastdt, currentdt, driverData.TimeZoneId);
            this.RecapListView.ItemsSource = recapModel;

            UserDialogs.Instance.HideLoading();
        }
    }
}
