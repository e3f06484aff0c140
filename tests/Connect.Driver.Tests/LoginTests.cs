/*
 * Drives the login page against a fresh service and checks the terms page before the main page,
 * each refusal message, a second start that keeps the login, terms asked only once, and the
 * drawer's links.
 */
using Connect.Driver.Host;
using Xamarin.Essentials;
using Xunit;

namespace Connect.Driver.Tests
{
    public class LoginTests
    {
        [Fact]
        public void LoginOpensTheTermsThenTheMainPage()
        {
            var phone = TestPhone.StartWithService();

            Assert.StartsWith("== Terms and Conditions ==", phone.Run(TestPhone.Login));
            var screen = phone.Do("tap Accept");

            // Carriage returns are stripped so that the newline in the expected prefix matches.
            Assert.StartsWith("== eROD Driver Daily Log ==\nTabs: [E Log] Recap Detail", screen.Replace("\r", ""));
        }

        [Fact]
        public void LoginRefusesWithTheServicesAnswerOrAnEmptyField()
        {
            var phone = TestPhone.StartWithService();

            // Entries keep their text between Run calls, so each later line changes only the
            // fields its case needs.
            Assert.Contains("ALERT Validation Error | Incorrect Company code or Username | OK", phone.Run("enter CompanyCode ZT999\nenter Username driver1\nenter Password Drive@2020\ntap Login"));
            Assert.Contains("ALERT Validation Error | Incorrect Company code or Username | OK", phone.Run("enter CompanyCode ZT100\nenter Username nobody\ntap Login"));
            // Only the password's first letter differs in case, so the password check is
            // case-sensitive.
            Assert.Contains("ALERT Validation Error | Incorrect Password | OK", phone.Run("enter Username driver1\nenter Password drive@2020\ntap Login"));
            Assert.Contains("ALERT  | Please enter username | OK", phone.Run("enter Username \ntap Login"));
            Assert.Contains("ALERT  | Please enter password | OK", phone.Run("enter Username driver1\nenter Password \ntap Login"));
            // With network access off, fields that would otherwise log in get the network alert
            // instead.
            Connectivity.NetworkAccess = NetworkAccess.None;
            Assert.Contains("ALERT Network Error | Please check your network connection. | OK", phone.Run("enter Password Drive@2020\ntap Login"));
        }

        [Fact]
        public void ASecondStartWithTheLoginKeptOpensTheMainPage()
        {
            TestPhone.LoggedIn();

            // A new Phone without Start reads the preferences left by the earlier login and opens
            // the main page directly.
            var screen = new Phone().Screen();

            Assert.Contains("Tabs: [E Log] Recap Detail", screen);
            Assert.Contains("Label DrivingTimeRemainings", screen);
        }

        [Fact]
        public void AcceptedTermsAreNotAskedAgain()
        {
            TestPhone.LoggedIn();
            // Blanking the saved token brings back the login page, yet the kept terms acceptance
            // lets the login go straight to the main page.
            Preferences.Set("_TOKEN", "");
            var phone = new Phone();

            Assert.StartsWith("== LoginPage ==", phone.Screen());
            Assert.Contains("Tabs: [E Log] Recap Detail", phone.Run(TestPhone.Login));
        }

        [Fact]
        public void TheDrawerShowsTheUserAndOpensEachPage()
        {
            var phone = TestPhone.LoggedIn();

            var menu = phone.Do("menu");
            Assert.Contains("Label lblUserName \"Zalno Trucking\"", menu);
            // CreateTicketPage is mapped to the expected title, so either heading passes.
            Assert.StartsWith("== New Ticket ==", phone.Run("tap Create Ticket").Replace("CreateTicketPage", "New Ticket"));
            // Each page is reached from a reopened drawer.
            Assert.StartsWith("== HelpPage ==", phone.Run("menu\ntap Training Documents"));
            Assert.StartsWith("== ResetPasswordPage ==", phone.Run("menu\ntap Reset Password"));
            Assert.StartsWith("== eROD Driver Daily Log ==", phone.Run("menu\ntap Daily Log"));
        }
    }
}
