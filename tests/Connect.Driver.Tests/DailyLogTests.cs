/*
 * These tests log in a test phone against the seeded data, then drive the E Log, Recap and Detail
 * tabs with text commands such as "tap", "tab" and "date". Each assert reads the text dump of the
 * screen that Do or Run returns. Each test starts from its own fresh TestPhone.LoggedIn().
 */
using Connect.Driver.Model;
using SkiaSharp;
using System;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Connect.Driver.Tests
{
    // Yesterday holds the seed's whole daily pattern, whatever the time of day the tests run at.
    public class DailyLogTests
    {
        /// <summary>
        /// Today is taken as midnight in the same Los Angeles zone, so the expected date labels
        /// match the ones the app shows.
        /// </summary>
        static DateTime Today => Utility.newDate("America/Los_Angeles").Date;

        [Fact]
        public void ELogShowsRemainingHoursEventsTotalsAndGraph()
        {
            var phone = TestPhone.LoggedIn();
            // The first screen shows the remaining driving, work-shift and cycle hours, each in
            // HH:MM form.
            Assert.Matches(@"Label DrivingTimeRemainings ""\d\d:\d\d D Hrs""[\s\S]*Label WorkShiftRemaining ""\d\d:\d\d Ws Hrs""[\s\S]*Label Rule ""\d\d:\d\d Hrs""", phone.Screen());

            var screen = phone.Do("tap left_arrow.png");

            // One tap of the left arrow moves the log back to yesterday.
            Assert.Contains("Label CurrentDate \"" + Today.AddDays(-1).ToString(Utility.d1) + "\"", screen);
            // Yesterday's totals add up to a full day: 6 + 8 + 8.5 + 1.5 = 24 hours.
            Assert.Contains("Label lblOff \"06:00\"\n    Label lblSleeper \"08:00\"\n    Label lblDriving \"08:30\"\n    Label lblOn \"01:30\"", screen);
            // Each event row carries an index label "[n]", and yesterday has 11 of them.
            Assert.Equal(11, Regex.Matches(screen, @"Label ""\[\d+\]""").Count);
            // Row [0] is the sleeper event that starts at 10 PM in Clovis.
            Assert.Contains("[0]\"\n      Label \"SB\"\n      Label \"10:00:00 PM\"\n      Image [ic_event_location_24.png]\n      Label \"Clovis, CA\"", screen);
            // The driving event at 06:30 AM lasts four hours.
            Assert.Contains("Label \"D\"\n      Label \"06:30:00 AM\"\n      Image [ic_event_location_24.png]\n      Label \"Fresno, CA\"\n      Label \"Duration : 04:00:00\"", screen);

            // The graph image is written to a file, and its path appears in the screen dump inside
            // the brackets.
            var path = Regex.Match(screen, @"Image imgGraph \[(.+)\]").Groups[1].Value;
            using (var graph = SKBitmap.Decode(path))
            {
                // The x position maps 24 hours onto 360 pixels. The y position is the middle of
                // one of four 21.5-pixel rows: 1 OFF, 2 SB, 3 D, 4 ON. For example, 3 AM in row 2
                // gives x 45 and y 32. A pixel counts as drawn when it is not fully transparent.
                Func<double, int, bool> drawn = (hour, row) => graph.GetPixel((int)(hour * 360 / 24), (int)((row - 0.5) * 86 / 4)).Alpha > 0;
                // At 3 AM only the sleeper row is drawn.
                Assert.True(drawn(3, 2) && !drawn(3, 1) && !drawn(3, 3));
                // At 8 AM only the driving row is drawn.
                Assert.True(drawn(8, 3) && !drawn(8, 2) && !drawn(8, 4));
                // The line is on duty at 10:45, off duty at 19:00, and sleeper at 23:00.
                Assert.True(drawn(10.75, 4) && drawn(19, 1) && drawn(23, 2));
            }
        }

        [Fact]
        public void TheArrowsAndTheCalendarMoveTheDayButNotIntoTheFuture()
        {
            var phone = TestPhone.LoggedIn();

            // This script picks a date 20 days ahead from the calendar.
            var future = "tap CurrentDate\ndate Calender " + Today.AddDays(20).ToString("yyyy-MM-dd");
            // On today's log the right arrow is refused with an alert.
            Assert.Contains("ALERT  | Future date is not allowed! | OK", phone.Do("tap right_arrow.png"));
            // From today, a future pick leaves the log on today.
            Assert.Contains("Label CurrentDate \"" + Today.ToString(Utility.d1) + "\"", phone.Run(future));
            phone.Run("tap left_arrow.png\ntap left_arrow.png");
            // After two steps back, one step forward lands on yesterday.
            Assert.Contains("Label CurrentDate \"" + Today.AddDays(-1).ToString(Utility.d1) + "\"", phone.Do("tap right_arrow.png"));
            // From yesterday, a future pick lands on today rather than staying on yesterday.
            Assert.Contains("Label CurrentDate \"" + Today.ToString(Utility.d1) + "\"", phone.Run(future));

            var screen = phone.Run("tap CurrentDate\ndate Calender " + Today.AddDays(-5).ToString("yyyy-MM-dd"));

            Assert.Contains("Label CurrentDate \"" + Today.AddDays(-5).ToString(Utility.d1) + "\"", screen);
            // Five days back still shows the seed's daily pattern.
            Assert.Contains("Label \"SB\"\n      Label \"10:00:00 PM\"", screen);
        }

        [Fact]
        public void AnAnswerThatIsNotTheServicesShowsAnErrorAndFreesTheLog()
        {
            var phone = TestPhone.LoggedIn();
            // The test starts on Recap, so the first step is a switch back to E Log.
            phone.Do("tab Recap");
            // The server is pointed at a page that is not the service, so every load gets an
            // answer it cannot read.
            Environment.SetEnvironmentVariable("CONNECT_DRIVER_SERVER", TestPhone.WifiLoginPage());
            var error = "ALERT Service Error | " + Utility.SERVICE_ERROR_MESSAGE + " | OK";

            foreach (var step in new[] { "tab E Log", "tap CurrentDate\ndate Calender " + Today.AddDays(-5).ToString("yyyy-MM-dd"), "tap left_arrow.png" })
            {
                var screen = phone.Run(step);
                Assert.DoesNotContain("LOADING", screen);
                // Each step must end with no LOADING left on screen. Each step also shows the
                // service error once, except the left arrow, which is expected to show it twice.
                Assert.Equal(step.StartsWith("tap left") ? 2 : 1, Regex.Matches(screen, Regex.Escape(error)).Count);
            }
        }

        [Fact]
        public void RecapShowsTheLastFourteenDays()
        {
            var screen = TestPhone.LoggedIn().Do("tab Recap");

            // Recap lists 15 indexed rows.
            Assert.Equal(15, Regex.Matches(screen, @"Label ""\[\d+\]""").Count);
            // Row [1] is yesterday, with 08:30 driving and 01:30 on duty, matching the E Log
            // totals.
            Assert.Contains("[1]\"\n    Label \"" + Today.AddDays(-1).ToString(Utility.d5) + "\"\n    Label \"08:30\"\n    Label \"01:30\"", screen);
            // Row [2], two days back, has zero driving and zero on-duty time.
            Assert.Contains("[2]\"\n    Label \"" + Today.AddDays(-2).ToString(Utility.d5) + "\"\n    Label \"00:00\"\n    Label \"00:00\"", screen);
        }

        [Fact]
        public void DetailShowsTheDaysShippingTrailerUnitOdometerAndDistance()
        {
            var screen = TestPhone.LoggedIn().Run("tap left_arrow.png\ntab Detail");

            // The shipping number is built from the day's date as yyyyMMdd.
            Assert.Contains("Label ShippingNo \"SH-" + Today.AddDays(-1).ToString("yyyyMMdd") + "\"", screen);
            Assert.Contains("Label TrailerNo \"TR-55\"", screen);
            Assert.Contains("Label UnitNo \"T-101\"", screen);
            Assert.Contains("Label Vin \"1FUJGLDR5CSBM1011\"", screen);
            // The start reading is parsed from the screen because the asserts only rely on the
            // difference.
            var start = double.Parse(Regex.Match(screen, "Label OdometerStart \"(\\d+)\"").Groups[1].Value);
            Assert.Contains("Label OdometerEnd \"" + (start + 503) + "\"", screen);
            // The end reading is 503 above the start, yet the distance shows 490, so the distance
            // label is not taken as that difference.
            Assert.Contains("Label TotalDistance \"490\"", screen);
        }
    }
}
