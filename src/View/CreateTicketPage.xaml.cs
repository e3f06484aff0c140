/*
 * Xamarin.Forms page that creates a TicketViewModel, binds it as the page's data source, and
 * initializes it each time the page appears, showing an offline alert instead when no internet
 * connection is found.
 */
using Connect.Driver.Model;
#region Using Directives

using System;
using Connect.Driver.ViewModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

#endregion

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateTicketPage : ContentPage
    {
        #region Private Declarations

        TicketViewModel viewModel;

        #endregion

        /// <summary>
        /// Runs on every appearance, so Initialize runs again when returning to this page.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
            }
            else
            {
                await viewModel.Initialize();
            }
        }

        #region Page Constructor

        public CreateTicketPage()
        {
            InitializeComponent();
            viewModel = new TicketViewModel();
            // Hands the view model this page's navigation stack so it can navigate on the page's
            // behalf.
            viewModel.Navigation = this.Navigation;
            BindingContext = viewModel;
        }
        #endregion

    }
}
