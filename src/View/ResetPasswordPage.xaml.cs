/*
 * Collects a new password and its confirmation for the user id given at construction, checks them
 * on the page, then sends the password through UserListModel.ResetPassword. The reset handler
 * requires connectivity first, then Validate, and only after both pass does it show a loading mask
 * and call the model.
 */
using Acr.UserDialogs;
using Connect.Driver.Model;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace Connect.Driver.View
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ResetPasswordPage : ContentPage
    {
        /// <summary>
        /// Set once by the constructor and sent with the new password to identify whose password
        /// changes.
        /// </summary>
        private int userId;
        public ResetPasswordPage(int userId)
        {
            InitializeComponent();
            this.userId = userId;
        }

        private bool ValidatePassword(string password)
        {
            // Needs a digit, a lowercase letter, one of @#$% and at least six characters anywhere,
            // so "abc1@x" passes but "ABC1@X" fails for lack of lowercase.
            return System.Text.RegularExpressions.Regex.IsMatch(password, "((?=.*\\d)(?=.*[a-z])(?=.*[@#$%]).{6,})");
        }

        private async System.Threading.Tasks.Task<bool> Validate()
        {
            string message = "";
            bool status = true;
            if (string.IsNullOrEmpty(password.Text))
            {
                status = false;
                message = "The Password field is required.";
            }
            else if (!string.IsNullOrEmpty(password.Text) && !ValidatePassword(password.Text))
            {
                status = false;
                message = "Password Must contain atleast 6 characters with special symbols and digits";
            }
            else if (string.IsNullOrEmpty(confirmPassword.Text))
            {
                status = false;
                message = "The Confirm Password field is required.";
            }
            else if (password.Text != confirmPassword.Text)
            {
                status = false;
                message = "The Password and Confirm Password field does not match.";
            }

            // Rules are checked in order, so only the first failing rule's message is shown.
            if (!status)
            {
                await DisplayAlert("Alert", message, "ok");
            }


            return status;
        }

        private async void btnReset_Clicked(object sender, EventArgs e)
        {
            if (!Utility.IsInternet())
            {
                await Utility.ShowOfflineAlert();
                return;
            }
            if (!await Validate())
            {
                return;
            }
            UserDialogs.Instance.ShowLoading("Loading", MaskType.Black);

            
            var result = await UserListModel.ResetPassword(userId, password.Text);
            UserDialogs.Instance.HideLoading();
            // A result Id of zero counts as success and closes the page; any other value keeps the
            // page open.
            if (result.Id == 0)
            {
                await DisplayAlert("Success", "Password is successfully Changed.", "ok");
                await Navigation.PopAsync();
            }
            else
            {
                await DisplayAlert("Error", "Password is not Changed. Please contact your administrator!", "ok");
            }
        }

    }
}
