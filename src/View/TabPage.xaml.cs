/*
 * Sets the navigation title, gives the log tab a platform-specific starting icon, and swaps tab
 * icons whenever the selected tab changes. On each switch the page takes the selected tab's title,
 * resets every icon to its plain image, and then, on Android only, gives the selected tab its
 * highlighted image, so on other platforms the icons stay unchanged.
 */
using System;
using Connect.Driver.Model;
using Connect.Driver.ViewModel;
using Newtonsoft.Json;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TabPage : TabbedPage
    {
        public ElogViewModel viewModel { get; set; }

        public TabPage()
        {

            InitializeComponent();

            NavigationTitle.Text = "eROD Driver Daily Log";
            
            // Without this subscription, the tab icons would never follow the selection.
            this.CurrentPageChanged += CurrentPageHasChanged;

            // On Android the log tab starts with the same highlighted image the handler gives it
            // when selected.
            if (DeviceInfo.Platform == DevicePlatform.Android)
            {
                ElogContentPage.IconImageSource = "elog_icon.png";
            }
            else
            {
                ElogContentPage.IconImageSource = "elog_ic.png";
            }
        }


        private void CurrentPageHasChanged(object sender, EventArgs e)
        {
            // The three branches below match tab titles exactly, so a tab with any other title
            // leaves every icon at its plain image.
            Title = CurrentPage.Title;

            // Resetting all three icons first clears the highlight from the previously selected
            // tab.
            ElogContentPage.IconImageSource= "elog_ic.png";
            RecapContentPage.IconImageSource = "recap.png";
            DetailContentPage.IconImageSource = "detail.png";

            if (Title.Equals("E Log"))
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    ElogContentPage.IconImageSource = "elog_icon.png";
                }
            }
            else if (Title.Equals("Recap"))
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    RecapContentPage.IconImageSource = "recap_select.png";
                }
            }
            else if (Title.Equals("Detail"))
            {
                if (DeviceInfo.Platform == DevicePlatform.Android)
                {
                    DetailContentPage.IconImageSource = "detail_select.png";
                }
            }

        }
    }
}
