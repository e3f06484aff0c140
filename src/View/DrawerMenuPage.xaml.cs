/*
 * Each menu handler builds a new page and hands it to Open, while the daily-log item passes null
 * and so only returns to the root. Because Open pops before it pushes, at most one menu page sits
 * above the root. The drawer's bindings come from a DrawerViewModel set in the constructor.
 */
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DrawerMenuPage : ContentPage
    {
        public DrawerMenuPage()
        {
            InitializeComponent();
            BindingContext = new DrawerViewModel();
        }

        // Shows the page on the main page's navigation (the daily log is its root) and closes the drawer.
        async Task Open(Page page)
        {
            // The cast throws InvalidCastException when the app's main page is not a MainPage, as
            // while App's login NavigationPage is shown.
            var mainPage = (MainPage)Application.Current.MainPage;
            mainPage.IsPresented = false;

            await mainPage.DetailPage.Navigation.PopToRootAsync();
            if (page != null)
            {
                await mainPage.DetailPage.Navigation.PushAsync(page);
            }
        }

        async void DailyLog_Clicked(object sender, EventArgs e)
        {
            await Open(null);
        }

        async void CreateTicket_Clicked(object sender, EventArgs e)
        {
            await Open(new CreateTicketPage());
        }

        async void TrainingDocuments_Clicked(object sender, EventArgs e)
        {
            await Open(new HelpPage());
        }

        async void ResetPassword_Clicked(object sender, EventArgs e)
        {
            await Open(new ResetPasswordPage(Utility._UserId));
        }
    }
}
