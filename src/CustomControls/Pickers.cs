using Xamarin.Forms;

namespace Connect.Driver.CustomControls
{
    // The event page's date and time pickers; their look is the platform renderers' part.
    public class DatePickerCtrl : DatePicker
    {
    }

    /// <summary>
    /// This subclass is empty; its own type is what lets a renderer target only these pickers.
    /// </summary>
    public class CustomTimePicker : TimePicker
    {
    }
}
