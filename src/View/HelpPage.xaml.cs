/*
 * Lists help documents and opens the tapped one outside the app. On appearing, the page loads
 * documents through the view model that is also its binding context. Selecting an item checks
 * connectivity, clears the selection and builds a URL from the document's content type for the
 * system launcher.
 */
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HelpPage : ContentPage
    {
        DocumentListViewModel viewModel;
        public HelpPage()
        {
            InitializeComponent();
            viewModel = new DocumentListViewModel();
            BindingContext = viewModel;
        }
        protected async override void OnAppearing()
        {
            base.OnAppearing();
            // When offline the load is skipped, so the list keeps whatever it already held.
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }
            await viewModel.DocumentGet();
        }
        async void lvDocuments_ItemSelected(System.Object sender, Xamarin.Forms.SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }

            DocumentModel d = e.SelectedItem as DocumentModel;

            // Clearing the selection lets the same item be tapped again; it re-raises this event
            // with a null item, which the first check ignores.
            lvDocuments.SelectedItem = null;
            await OpenDocument(d);
        }
        async Task OpenDocument(DocumentModel data)
        {
            // An unmatched content type leaves url null, which leads to the alert below.
            string url = null;
            switch(data.DocumentContentType)
            {
                case "application/html":
                    url = data.DocumentPath;
                    break;
                case "application/pdf":
                    // For example, type "Manual" and path "guide.pdf" give
                    // ".../upload/Manual/guide.pdf".
                    url = "https://files.example/upload/" + data.DocumentType + "/" + data.DocumentPath;
                    break;
                case "application/video":
                    url = "https://www.youtube.com/watch?v=" + data.DocumentPath;
                    break;
            }

            if (String.IsNullOrEmpty(url))
            {
                await DisplayAlert("Error", "App does not support document of selected type.", "OK");
                return;
            }

            await Launcher.OpenAsync(new Uri(url));
        }
    }
}
