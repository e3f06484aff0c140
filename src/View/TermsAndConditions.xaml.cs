/*
 * Accepting stores Terms&Cond = 1, the flag App checks alongside the token at startup. It then
 * replaces the whole main page with MainPage, which drops the navigation stack behind it.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TermsAndConditions : ContentPage
    {
        public TermsAndConditions()
        {
            InitializeComponent();
        }

        private void Accept_Clicked(object sender, EventArgs e)
        {
            Preferences.Set("Terms&Cond", 1);
            Application.Current.MainPage = new MainPage();
        }
    }
}
