/*
 * Opens yesterday's event from the log of a freshly logged-in app, then checks the edit screen's
 * values, what edit mode saves back to the log, who may edit, the order of Save's refusals and how
 * annotation taps grow the comment.
 */
using Connect.Driver.Model;
using System;
using Xunit;

namespace Connect.Driver.Tests
{
    // Row 7 of yesterday's log is the seed's 10:30 ON event at Bakersfield.
    public class EventTests
    {
        /// <summary>
        /// Taps the left arrow, then row 7 of ElogList; the values expected below all carry
        /// yesterday's date.
        /// </summary>
        const string OpenEvent = "tap left_arrow.png\nitem ElogList 7";
        /// <summary>
        /// Taken from Utility.newDate in the Los Angeles zone rather than the machine clock, so
        /// expected dates follow that zone's calendar day.
        /// </summary>
        static DateTime Yesterday => Utility.newDate("America/Los_Angeles").Date.AddDays(-1);

        [Fact]
        public void TappingAnEventOpensItsValues()
        {
            var screen = TestPhone.LoggedIn().Run(OpenEvent);

            Assert.StartsWith("== CreateEvent ==", screen);
            // MaxChar is 60 less the comment length: "Unloading" has 9 characters, which leaves
            // 51.
            foreach (var shown in new[]
            {
                "DatePicker EventDate " + Yesterday.ToString("yyyy-MM-dd"), "TimePicker EventTime 10:30:00", "Picker StatusPicker \"ON\"",
                "Picker VehicleListPickers \"T-101(7ABC101)\" of [T-101(7ABC101) | T-102(7ABC102) | T-103(7ABC103)]", "Entry Location \"Bakersfield, CA\"",
                "Entry Trailer \"TR-55\"", "Entry Shipping \"SH-" + Yesterday.ToString("yyyyMMdd") + "\"", "Entry Commment \"Unloading\"",
                "Label MaxChar \"Max Character : 51\"", "Switch chkEditFg off"
            })
                Assert.Contains(shown, screen);
            // Odometer and engine hours are checked only by shape and order: digits, then anything
            // including newlines, then digits and dots.
            Assert.Matches("Entry OdometerReading \"\\d+\"[\\s\\S]*Entry EngineHours \"[\\d.]+\"", screen);
            Assert.DoesNotContain("btnEventSave", screen);
        }

        [Fact]
        public void EditModeSavesTheChangeAndTheLogShowsIt()
        {
            var phone = TestPhone.LoggedIn();
            // Turning the switch on is what adds the Save button.
            Assert.Contains("Button btnEventSave \"Save\"", phone.Run(OpenEvent + "\ntoggle chkEditFg"));

            // Run continues on the open screen; picker index 2 shows up later as status "D" in the
            // log row.
            var screen = phone.Run("enter Location Delano, CA\ntime EventTime 10:40:00\npick StatusPicker 2\ntap Save");

            Assert.Contains("ALERT  | Event Updated Successfully | OK", screen);
            // Do runs one command, and back returns to the log, whose row and totals reflect the
            // edit.
            screen = phone.Do("back");
            Assert.Contains("Label \"D\"\n      Label \"10:40:00 AM\"\n      Image [ic_event_location_24.png]\n      Label \"Delano, CA\"", screen);
            Assert.Contains("Label lblDriving \"09:00\"\n    Label lblOn \"01:00\"", screen);
        }

        [Fact]
        public void ADriverWithoutEditPermissionSeesNoSwitch()
        {
            // The second user's detail has DEditFg false, as ModelTests shows, and this screen has
            // neither the switch nor any Edit Mode text.
            var screen = TestPhone.LoggedIn(user: "driver2", password: "Road#2020").Run(OpenEvent);

            Assert.StartsWith("== CreateEvent ==", screen);
            Assert.DoesNotContain("chkEditFg", screen);
            Assert.DoesNotContain("Edit Mode", screen);
        }

        [Fact]
        public void SaveRefusesMissingOrShortValues()
        {
            // With the first vehicle's StatusId set to 0 in the seed, the first Save stops at the
            // vehicle check until a vehicle is picked.
            var phone = TestPhone.LoggedIn(seed => seed["Vehicles"][0]["StatusId"] = 0);
            Assert.Contains("ALERT  | Please select vehicle | OK", phone.Run(OpenEvent + "\ntoggle chkEditFg\ntap Save"));
            phone.Do("pick VehicleListPickers 0");

            // Each line repairs the field that last failed and breaks the next, walking the checks
            // in order; "Elk" has 3 characters against a minimum of 5.
            Assert.Contains("ALERT  | Location character length should be more than equal to 5 | OK", phone.Run("enter Location Elk\ntap Save"));
            Assert.Contains("ALERT  | Please enter odometer reading | OK", phone.Run("enter Location Delano, CA\nenter OdometerReading \ntap Save"));
            Assert.Contains("ALERT  | Please enter engine hours | OK", phone.Run("enter OdometerReading 135000\nenter EngineHours \ntap Save"));
            // A malformed number such as 30.0.5 gets the same message as an empty field.
            Assert.Contains("ALERT  | Please enter engine hours | OK", phone.Run("enter EngineHours 30.0.5\ntap Save"));
            Assert.Contains("ALERT  | Please enter Comment | OK", phone.Run("enter EngineHours 3000\nenter Commment  \ntap Save"));
            Assert.Contains("ALERT  | Event Updated Successfully | OK", phone.Run("enter Commment Moved\ntap Save"));
        }

        [Fact]
        public void AnnotationsAppendOnceAndStopAtSixtyCharacters()
        {
            var phone = TestPhone.LoggedIn();

            // The second Fuel tap adds nothing, and each tap appends after a comma; 22 characters
            // leave 38.
            var screen = phone.Run(OpenEvent + "\ntap Fuel\ntap Fuel\ntap Traffic");
            Assert.Contains("Entry Commment \"Unloading,Fuel,Traffic\"", screen);
            Assert.Contains("Label MaxChar \"Max Character : 38\"", screen);

            // ",Pre-trip inspection" brings the length to 42, and ",Post-trip inspection" would
            // make 63, so it is refused and the comment stays as it was.
            screen = phone.Run("tap Pre-trip inspection\ntap Post-trip inspection");
            Assert.Contains("Entry Commment \"Unloading,Fuel,Traffic,Pre-trip inspection\"", screen);
            Assert.Contains("ALERT  | You can enter maximum 60 characters for comment | OK", screen);
        }
    }
}
