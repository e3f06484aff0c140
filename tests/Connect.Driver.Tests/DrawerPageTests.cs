/*
 * These tests drive the pages opened from the drawer menu: Create Ticket, Training Documents and
 * Reset Password. The ticket tests set up an existing ticket in two places. They replace the
 * seed's "Tickets" list, and they write the ticket's ids into Xamarin.Essentials Preferences after
 * login and before the page is opened. Each test starts from its own TestPhone.LoggedIn(). The
 * last test then builds a fresh Phone to check that the changed password is the one the login page
 * accepts.
 */
using Connect.Driver.Host;
using System.Text.Json.Nodes;
using Xamarin.Essentials;
using Xunit;

namespace Connect.Driver.Tests
{
    public class DrawerPageTests
    {
        /// <summary>
        /// This two-line script opens the drawer and then the ticket page.
        /// </summary>
        const string OpenTickets = "menu\ntap Create Ticket";

        [Fact]
        public void ATicketIsConfirmedPostedAndThenShownUnderItsType()
        {
            var phone = TestPhone.LoggedIn();
            var screen = phone.Run(OpenTickets);
            // The callback number is filled in beforehand with ten digits.
            Assert.Contains("Entry txtCallbackNumber \"5595550101\"", screen);
            // The vehicle picker starts on "None", followed by the three listed units.
            Assert.Contains("Picker AccountTypePicker \"None\" of [None | T-101 | T-102 | T-103]", screen);

            // Index 2 picks T-102, because index 0 is "None". Tapping the help_hos image button
            // asks to create a ticket of that type.
            screen = phone.Run("pick AccountTypePicker 2\ntap help_hos");
            Assert.Contains("ALERT Ticket Confirmation? | Are you sure you want to create ticket? | Yes / No", screen);
            // Accepting the confirmation posts the ticket and returns to the daily log page.
            Assert.StartsWith("== eROD Driver Daily Log ==", phone.Do("accept"));

            screen = phone.Run(OpenTickets);
            // The new ticket TK-00001 is shown as "New" after the button of its type. Carriage
            // returns are stripped so the line breaks compare equal.
            Assert.Contains("ImageButton [help_hos]\nLabel \"TK-00001\"\nLabel \"New\"", screen.Replace("\r", ""));
            Assert.Contains("Picker AccountTypePicker \"T-102\"", screen);
            // While that ticket is open, asking for another type is refused.
            Assert.Contains("ALERT Validation Error | App does not allow to create multiple tickets! | ok", phone.Do("tap help_gps"));
        }

        [Fact]
        public void TicketFieldsAreCheckedBeforeAsking()
        {
            var phone = TestPhone.LoggedIn();
            phone.Run(OpenTickets);

            // The callback number is checked first for being empty, then for having ten digits,
            // and only then is the vehicle checked. No confirmation is asked until all three pass.
            Assert.Contains("ALERT Validation Error | The Callback Number field is required. | ok", phone.Run("enter txtCallbackNumber \ntap help_hos"));
            Assert.Contains("ALERT Validation Error | Please enter valid Mobile No of 10 digits | ok", phone.Run("enter txtCallbackNumber 559555010\ntap help_hos"));
            Assert.Contains("ALERT Validation Error | The Vehicle field is required. | ok", phone.Run("enter txtCallbackNumber 5595550101\ntap help_hos"));
        }

        [Fact]
        public void AResolvedTicketIsForgottenAndANewOneCanBeOpened()
        {
            // The server's list holds ticket 7 as resolved.
            var phone = TestPhone.LoggedIn(seed => seed["Tickets"] = JsonNode.Parse(
                "[{\"TicketId\":7,\"TicketNo\":\"TK-00007\",\"TicketTypeId\":4,\"StatusId\":5,\"TicketStatus\":\"Resolved\",\"CompanyId\":1,\"CreatedBy\":11,\"VehicleId\":101}]"));
            // The phone's stored copy still has ticket 7 with status id 2, which the page shows as
            // "Assigned".
            Preferences.Set("_ticket_id", 7);
            Preferences.Set("_ticket_no", "TK-00007");
            Preferences.Set("_ticket_type_id", 1);
            Preferences.Set("_ticket_status_id", 2);
            Preferences.Set("_vehicle_id", 101);

            var screen = phone.Run(OpenTickets);
            Assert.Contains("ImageButton [help_hos]\nLabel \"TK-00007\"\nLabel \"Assigned\"", screen.Replace("\r", ""));
            // Tapping the stored ticket's button goes straight back to the log, with no
            // confirmation asked.
            Assert.StartsWith("== eROD Driver Daily Log ==", phone.Do("tap help_hos"));

            screen = phone.Run(OpenTickets);
            // Once that round trip is done, ticket 7 no longer appears.
            Assert.DoesNotContain("TK-00007", screen);
            // A new ticket of another type can then be started and reaches the confirmation.
            Assert.Contains("ALERT Ticket Confirmation?", phone.Run("pick AccountTypePicker 1\ntap help_gps"));
        }

        [Fact]
        public void AnOpenTicketWhoseVehicleIsNoLongerListedIsSentWithoutIt()
        {
            // Ticket 8 is open, and its vehicle 104 is not among the picker's units.
            var phone = TestPhone.LoggedIn(seed => seed["Tickets"] = JsonNode.Parse(
                "[{\"TicketId\":8,\"TicketNo\":\"TK-00008\",\"TicketTypeId\":4,\"StatusId\":1,\"TicketStatus\":\"New\",\"CompanyId\":1,\"CreatedBy\":11,\"VehicleId\":104}]"));
            Preferences.Set("_ticket_id", 8);
            Preferences.Set("_ticket_type_id", 1);
            Preferences.Set("_vehicle_id", 104);

            // Because the vehicle is not listed, the picker falls back to "None".
            Assert.Contains("Picker AccountTypePicker \"None\"", phone.Run(OpenTickets));
            // Tapping the ticket's button still returns to the log.
            Assert.StartsWith("== eROD Driver Daily Log ==", phone.Do("tap help_hos"));
        }

        [Fact]
        public void TrainingDocumentsOpenByTheirType()
        {
            var phone = TestPhone.LoggedIn();

            var screen = phone.Run("menu\ntap Training Documents");
            // All four seeded document names are listed.
            foreach (var name in new[] { "Driver FAQ", "ELD User Manual", "Logging Duty Status", "Quick Reference Card" })
                Assert.Contains("Label \"" + name + "\"", screen);
            // The first three items open their links, which are an HTML page, a PDF and a video.
            Assert.Contains("OPENED https://help.zalno.example/faq.html", phone.Do("item lvDocuments 0"));
            Assert.Contains("OPENED https://files.example/upload/Manual/eld-manual.pdf", phone.Do("item lvDocuments 1"));
            Assert.Contains("OPENED https://www.youtube.com/watch?v=dQw4eRoD001", phone.Do("item lvDocuments 2"));
            // The fourth item's document type is not supported and gives an error alert.
            Assert.Contains("ALERT Error | App does not support document of selected type. | OK", phone.Do("item lvDocuments 3"));
        }

        [Fact]
        public void ResetPasswordChecksTheRuleThenChangesTheLoginsPassword()
        {
            var phone = TestPhone.LoggedIn();
            phone.Run("menu\ntap Reset Password");

            // An empty password is refused first.
            Assert.Contains("ALERT Alert | The Password field is required. | ok", phone.Do("tap Reset"));
            // All four are refused with the same message: one is five characters, one lacks a
            // digit, one lacks a symbol, and one is six characters with a digit and a symbol but
            // in capitals.
            foreach (var broken in new[] { "ab1@x", "abcde@", "ABC12@", "abc123" })
                Assert.Contains("ALERT Alert | Password Must contain atleast 6 characters with special symbols and digits | ok", phone.Run("enter password " + broken + "\ntap Reset"));
            // A valid password still needs its confirmation.
            Assert.Contains("ALERT Alert | The Confirm Password field is required. | ok", phone.Run("enter password new12#\ntap Reset"));
            // A confirmation that differs only in its last symbol is refused.
            Assert.Contains("ALERT Alert | The Password and Confirm Password field does not match. | ok", phone.Run("enter confirmPassword new12@\ntap Reset"));
            var screen = phone.Run("enter confirmPassword new12#\ntap Reset");
            Assert.Contains("ALERT Success | Password is successfully Changed. | ok", screen);
            // After success the app goes back to the daily log.
            Assert.Contains("== eROD Driver Daily Log ==", screen);

            Preferences.Set("_TOKEN", "");
            // With the token preference overwritten, a new Phone comes up on the login page.
            phone = new Phone();
            // TestPhone.Login's script is refused with "Incorrect Password".
            Assert.Contains("Incorrect Password", phone.Run(TestPhone.Login));
            // Entering the new password over that script logs in and shows the tabs.
            Assert.Contains("Tabs: [E Log] Recap Detail", phone.Run("enter Password new12#\ntap Login"));
        }
    }
}
