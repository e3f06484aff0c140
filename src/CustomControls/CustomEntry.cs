/*
 * Adds three bindable properties to Entry: CornerRadius (default 0), IsCurvedCornersEnabled
 * (default false) and BorderColor (default Color.Default). Each is a plain wrapper over GetValue
 * and SetValue, and nothing in this class draws them.
 */
using Xamarin.Forms;

namespace Connect.Driver.CustomControls
{
    public class CustomEntry : Entry
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(CustomEntry), 0);
        public static readonly BindableProperty IsCurvedCornersEnabledProperty = BindableProperty.Create("IsCurvedCornersEnabled", typeof(bool), typeof(CustomEntry), false);
        /// <summary>
        /// Color.Default is the value ConfirmPasswordBehavior sets back when the two texts match.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(CustomEntry), Color.Default);

        public int CornerRadius
        {
            get { return (int)GetValue(CornerRadiusProperty); }
            set { SetValue(CornerRadiusProperty, value); }
        }

        public bool IsCurvedCornersEnabled
        {
            get { return (bool)GetValue(IsCurvedCornersEnabledProperty); }
            set { SetValue(IsCurvedCornersEnabledProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }
    }
}
