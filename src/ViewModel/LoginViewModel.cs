/*
 * Checks that the login fields are filled in, calls the login service with the encrypted password,
 * and then acts on the returned status code. Code 1 copies the profile into Utility.login, saves
 * it and replaces the main page. Codes -1 and -2, the service error code and any other code each
 * show an alert and leave the page as it is. The result is returned to the caller, or null when
 * validation fails.
 */
using System.Threading.Tasks;
using Connect.Driver.Model;
using Xamarin.Essentials;
using Xamarin.Forms;


namespace Connect.Driver.ViewModel
{
    public class LoginViewModel
    {
        public static async Task<LoginModel> UserLogin(string companyCode, string username, string password)
        {
            // Stays null when a field is empty, so callers must handle a null result.
            LoginModel Result = null;
            if (isValidate(companyCode, username, password))
            {

                Result = await LoginModel.Login(companyCode, username, Crypto.Encrypt(password));

                if (Result.StatusId == -1)
                {
                    await Application.Current.MainPage.DisplayAlert("Validation Error", "Incorrect Company code or Username", "OK");
                }
                else if (Result.StatusId == -2)
                {
                    await Application.Current.MainPage.DisplayAlert("Validation Error", "Incorrect Password", "OK");
                }
                else if (Result.StatusId == Utility.SERVICE_ERROR)
                {
                    await Application.Current.MainPage.DisplayAlert("Service Error", "Unable to process your request. Please check your internet connection. If problem still persist then contact Zalnovia Support!", "OK");
                }
                else if (Result.StatusId == 1)
                {
                    // A new LoginModel receives only the fields listed below, so any other fields
                    // of Result are not kept in Utility.login.
                    Utility.login = new LoginModel();
                    Utility.login.CompanyName = Result.CompanyName;
                    Utility.login.CompanyId = Result.CompanyId;
                    Utility.login.Token = Result.Token;
                    Utility.login.RechargeLink = Result.RechargeLink;
                    Utility.login.FirstName = Result.FirstName;
                    Utility.login.LastName = Result.LastName;
                    Utility.login.ReferralCode = Result.ReferralCode;
                    Utility.login.ReferralLink = Result.ReferralLink;
                    Utility.login.UserId = Result.UserId;
                    Utility.login.TimeZoneId = Result.TimeZoneId;
                    Utility.login.DEditFg = Result.DEditFg;
                    Utility.login.MobileNo = Result.MobileNo;
                    Utility.login.Email = Result.Email;

                    // Runs only after Utility.login has been filled in.
                    Utility.SaveInSharedPreference();
                    

                    // The flag defaults to 0, so a user with no stored acceptance is sent to the
                    // terms page instead of the main page.
                    if(Preferences.Get("Terms&Cond", 0) == 1)
                    {
                        Application.Current.MainPage = new MainPage();
                    }
                    else
                    {
                        Application.Current.MainPage = new View.TermsAndConditions();
                    }
                       
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert("Error", "Unable to login. Please contact Zalnovia Support!", "OK");
                }
            }
            return Result;
        }

        /// <summary>
        /// Checks the fields in order and stops at the first empty one. The alert is not awaited,
        /// so false is returned while the alert is still showing.
        /// </summary>
        private static bool isValidate(string companyCode, string username, string password)
        {
            if (string.IsNullOrEmpty(companyCode))
            {
                Application.Current.MainPage.DisplayAlert("", "Please enter company code", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(username))
            {
                Application.Current.MainPage.DisplayAlert("", "Please enter username", "OK");
                return false;
            }
            if (string.IsNullOrEmpty(password))
            {
                Application.Current.MainPage.DisplayAlert("", "Please enter password", "OK");
                return false;
            }

            return true;
        }
    }
}
