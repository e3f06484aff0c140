/*
 * These tests call the log's rule helpers on EventModel and Utility directly, with no phone. They
 * cover four things: how events become duty periods, the short names of each event type and code,
 * how violation numbers are looked up, and how minutes and seconds are formatted.
 */
using Connect.Driver.Model;
using System;
using System.Collections.Generic;
using System.Linq;
using Xunit;

namespace Connect.Driver.Tests
{
    public class DailyLogRuleTests
    {
        static EventModel Event(string time, int type, int code) => new EventModel { EventDateTime = time, EventType = type, EventCode = code };

        [Fact]
        public void DutyPeriodsCountPcAsOffAndYmAsOnAndThePastDaysLastToItsEnd()
        {
            // The events are given out of order, and the asserts show that the periods come out
            // sorted by time. The first period runs from 00:00 to 06:00, the second from 06:00 to
            // 20:00, and the last from 20:00 until midnight, because that day is already over.
            var periods = EventModel.DutyStatusGet(new List<EventModel>
            {
                Event("2020-01-01 06:00:00", 3, 2),
                Event("2020-01-01 00:00:00", 1, 2),
                Event("2020-01-01 20:00:00", 3, 1)
            });

            // The status is the duty code, with two exceptions. SB (1,2) stays 2, YM (3,2) counts
            // as on duty (4), and PC (3,1) counts as off duty (1).
            Assert.Equal(new[] { 2, 4, 1 }, periods.Select(p => p.Status));
            // The durations in minutes are 6·60, 14·60 and 4·60.
            Assert.Equal(new[] { 360, 840, 240 }, periods.Select(p => p.Duration));
        }

        [Fact]
        public void TodaysLastDutyPeriodLastsToNow()
        {
            // Utility keeps these time zone settings as shared statics, so they are set before
            // newDate() is used for today's date.
            Utility._Get_Time_Zone = "";
            Utility._CompanyTimeZoneId = "America/Los_Angeles";
            var midnight = Utility.newDate().Date;

            // A single driving event (type 1, code 3) starts at today's midnight.
            var period = EventModel.DutyStatusGet(new List<EventModel> { Event(midnight.ToString("yyyy-MM-dd HH:mm:ss"), 1, 3) }).Single();

            // The allowed range is one minute either way, because the minute can tick over between
            // the call inside DutyStatusGet and the calls made here.
            Assert.InRange(period.Duration, (int)(Utility.newDate() - midnight).TotalMinutes - 1, (int)(Utility.newDate() - midnight).TotalMinutes + 1);
        }

        [Fact]
        public void StatusCodesNameEachEventTypeAndCode()
        {
            // Each (type, code) pair lines up with the name at the same index. For example, (3,0)
            // gives "CLR" and (5,1) gives "IN".
            Assert.Equal(new[] { "OFF", "SB", "D", "ON", "ILC", "ILR", "PC", "YM", "CLR", "CR", "IN", "OUT", "EU", "ED", "MF", "MC", "DD", "DC" },
                new[] { (1, 1), (1, 2), (1, 3), (1, 4), (2, 1), (2, 2), (3, 1), (3, 2), (3, 0), (4, 1), (5, 1), (5, 2), (6, 2), (6, 3), (7, 1), (7, 2), (7, 3), (7, 4) }
                    .Select(t => Utility.getDutyStatusCode(t.Item1, t.Item2)));
            Assert.Equal("YM", Utility.getDriverStatus(6));
            Assert.Equal("YM", Utility.getEvenCodeBean(2, 3).name);
            // getEvenCodeBean gives null for (5,1), even though getDutyStatusCode names that pair
            // "IN".
            Assert.Null(Utility.getEvenCodeBean(5, 1));
        }

        [Fact]
        public void ViolationsNameTheRuleBroken()
        {
            // A negative violation number gives "N/A".
            Assert.Equal("N/A", Utility.getViolation(-1));
            // Violation 27 resolves to the 11-hour driving rule, which has rule id 3.
            var violation = Utility.violationInfoGet(Utility.getViolation(27));

            Assert.Equal("11 Hrs 395.3(a)(3)(i)", violation.section);
            Assert.Equal(3, violation.ruleId);
            Assert.StartsWith("Must not drive beyond 11 hours", violation.title);
            // An unknown violation name gives an empty title, not null.
            Assert.Equal("", Utility.violationInfoGet("none").title);
        }

        [Fact]
        public void TimesAreFormattedAsHoursMinutesAndSeconds()
        {
            // 605 minutes is 10 h 5 min, so the result is "10:05".
            Assert.Equal("10:05", Utility.getTimeFromMinute(605));
            // 4200 minutes is 70 h, so hours are not wrapped at 24.
            Assert.Equal("70:00", Utility.getTimeFromMinute(4200));
            // 3725 s is 1 h, 2 min and 5 s.
            Assert.Equal("01:02:05", Utility.getTimeFromSeconds(3725));
            // The span is 1 h 30 min 20 s, and the seconds are dropped.
            Assert.Equal("01:30", Utility.getDuration(new DateTime(2020, 1, 1, 10, 0, 0), new DateTime(2020, 1, 1, 11, 30, 20)));
            // The result is minutes since midnight: 13·60 + 45 = 825.
            Assert.Equal(825, Utility.TotalMinuteGet("2020-01-01 13:45:00"));
            Assert.Equal("Canada 120hr/14days - Cycle 2", Utility.getRule(2));
        }
    }
}
