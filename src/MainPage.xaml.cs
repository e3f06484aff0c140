using Connect.Driver.Model;
using Connect.Driver.View;
using Xamarin.Forms;

namespace Connect.Driver
{
    public partial class MainPage : MasterDetailPage
    {
     
        /// <summary>
        /// Holds the Detail captured at construction; later Detail changes do not update it.
        /// </summary>
        public Page DetailPage { get; set; }

        public MainPage()
        {
            // Must run first, so any Detail set in XAML exists before DetailPage copies it.
            InitializeComponent();

            //sets cptured navigation page as detail page
            DetailPage = this.Detail;

            //Gets Login values from previous login sets property to use app without logging in again.
            Utility.GetLoginSharedPreference();
        }

        public interface IBaseUrl
        {
            string Get();
        }
    }
}
