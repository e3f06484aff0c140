/*
 * Gives Picker the same CornerRadius, IsCurvedCornersEnabled and BorderColor properties as
 * CustomEntry, plus an Image string. All four are bindable wrappers over GetValue and SetValue,
 * with defaults 0, false, Color.Default and an empty string. The class only stores these values
 * and draws nothing itself.
 */
using Xamarin.Forms;

namespace Connect.Driver.CustomControls
{
    public class CustomPicker : Picker
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create("CornerRadius", typeof(int), typeof(CustomPicker), 0);
        public static readonly BindableProperty IsCurvedCornersEnabledProperty = BindableProperty.Create("IsCurvedCornersEnabled", typeof(bool), typeof(CustomPicker), false);
        public static readonly BindableProperty BorderColorProperty = BindableProperty.Create("BorderColor", typeof(Color), typeof(CustomPicker), Color.Default);
        /// <summary>
        /// Image defaults to an empty string rather than null, so reading the property gives a
        /// string even when XAML leaves it unset.
        /// </summary>
        public static readonly BindableProperty ImageProperty = BindableProperty.Create("Image", typeof(string), typeof(CustomPicker), string.Empty);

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

        public string Image
        {
            get { return (string)GetValue(ImageProperty); }
            set { SetValue(ImageProperty, value); }
        }
    }
}
