/*
 * Fills seven labels from Utility's static fields each time the page appears, not once at
 * construction. It therefore shows whatever those fields hold at that moment, and a null field
 * leaves its label empty.
 */
using Connect.Driver.Model;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    // The day's details that ElogViewModel leaves in Utility when the E Log loads.
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DetailContantPage : ContentPage
    {
        public DetailContantPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShippingNo.Text = Utility._GET_SHIPPINGNO;
            TrailerNo.Text = Utility._GET_TRAILERNO;
            UnitNo.Text = Utility._GET_UNITNO;
            Vin.Text = Utility._GET_VIN;
            OdometerStart.Text = Utility._GET_ODOMETER_START_TIME;
            OdometerEnd.Text = Utility._GET_ODOMETER_END_TIME;
            TotalDistance.Text = Utility._TOTAL_DISTANCE;
        }
    }
}
