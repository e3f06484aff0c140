/*
 * Holds the signed-in driver's session in static fields and supplies shared lookups and helpers to
 * the rest of the app. Session values are copied from the static login object into
 * Xamarin.Essentials Preferences, then read back into the underscore fields that other code uses
 * for the company id, token and time zone. Numeric duty-status event pairs and violation ids or
 * section strings become short codes, explanations and rule ids, all from tables built in code.
 * Further helpers convert UTC into a named zone, format minute and second counts as padded clock
 * strings, check connectivity, show alerts and run a once-a-day update check.
 */
using Acr.UserDialogs;
using Connect.Driver.Service.Dependency_Service;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace Connect.Driver.Model
{
    /// <summary>
    /// Every member is static, so all callers share one copy of the session fields and lists
    /// declared below.
    /// </summary>
    public class Utility
    {

        public const int SERVICE_ERROR = -101;
        public const string SERVICE_ERROR_MESSAGE = "Unable to process your request. Please check your internet connection. If problem still persist then contact Zalnovia Support!";

        /// <summary>
        /// Must be assigned before SaveInSharedPreference runs, because that method reads every
        /// value from it and throws NullReferenceException while it is null.
        /// </summary>
        public static LoginModel login;
        /// <summary>
        /// Writes the login values under fixed Preferences keys, and each key must match the key
        /// GetLoginSharedPreference reads, or that value is lost on the next load. The underscore
        /// fields are not updated here, so call GetLoginSharedPreference afterwards to refresh
        /// them.
        /// </summary>
        public static void SaveInSharedPreference()
        {
            Preferences.Set("_CompanyName", login.CompanyName);
            Preferences.Set("_CompanyId", login.CompanyId);
            Preferences.Set("_TOKEN", login.Token);
            Preferences.Set("_RECHARGE_LINK", login.RechargeLink);
            // Stored under this key and read back from the same key into _REFERRAL_LINK.
            Preferences.Set("_Refereal_LINK", login.ReferralLink);
            Preferences.Set("_FIRSTNAME", login.FirstName);
            Preferences.Set("_LASTNAME", login.LastName);
            Preferences.Set("_REFERRALCODE", login.ReferralCode);
            Preferences.Set("_UserId", login.UserId);
            Preferences.Set("_UserName", login.CompanyName);
            Preferences.Set("_CompanyTimeZoneId", login.TimeZoneId);
            Preferences.Set("_DEditFg", login.DEditFg);
            Preferences.Set("_MobileNo", login.MobileNo);
            Preferences.Set("_Email", login.Email);
        }

        /// <summary>
        /// Refills the static session fields from Preferences, using a default wherever a key is
        /// absent: empty strings, 0 for the ids, false for _DEditFg and America/Los_Angeles for the
        /// zone. Calling this before any save therefore gives company id 0 and an empty token, and
        /// the vehicle requests send those values unchanged.
        /// </summary>
        public static void GetLoginSharedPreference()
        {
            _CompanyName = Preferences.Get("_CompanyName", "");
            _CompanyId = Preferences.Get("_CompanyId", 0);
            _TOKEN = Preferences.Get("_TOKEN", "");
            _RECHARGE_LINK = Preferences.Get("_RECHARGE_LINK", "");
            _REFERRAL_LINK = Preferences.Get("_Refereal_LINK", "");
            _FIRSTNAME = Preferences.Get("_FIRSTNAME", "");
            _LASTNAME = Preferences.Get("_LASTNAME", "");
            _REFERRALCODE = Preferences.Get("_REFERRALCODE", "");
            _UserId = Preferences.Get("_UserId", 0);
            _UserName = Preferences.Get("_UserName", "");
            // This default is the entry at index 2 of getTimeZoneList, which is also the fallback
            // in getTimeZone, so a missing zone ends up as Pacific Time in both places.
            _CompanyTimeZoneId = Preferences.Get("_CompanyTimeZoneId", "America/Los_Angeles");
            _DEditFg = Preferences.Get("_DEditFg", false);
            _MobileNo = Preferences.Get("_MobileNo", "");
            _Email = Preferences.Get("_Email", "");
        }
        /// <summary>
        /// Maps 1 to OFF, 2 to SB, 3 to D, 4 to ON and 5 to PC. Every other value, including 0 and
        /// negatives, gives YM. These codes follow the name field of getEventCodeList ordered by
        /// id, not by event code.
        /// </summary>
        public static string getDriverStatus(int currentStatus)
        {
            if (currentStatus == 1) { return "OFF"; }
            if (currentStatus == 2) { return "SB"; }
            if (currentStatus == 3) { return "D"; }
            if (currentStatus == 4) { return "ON"; }
            if (currentStatus == 5) { return "PC"; }
            return "YM";
        }

        /// <summary>
        /// Keeps only value % 60 and pads a single digit with a leading zero, so 75 gives 15 and 5
        /// gives 05. A negative remainder such as -5 is already two characters long and stays
        /// unpadded.
        /// </summary>
        public static string getTwoDigitRemainder(int value) { string str = (value % 60).ToString(); return str.Length > 1 ? str : "0" + str; }

        /// <summary>
        /// Uses the same steps as getTwoDigitRemainder. For example, 125 gives 05 because values
        /// above 59 are reduced modulo 60 first.
        /// </summary>
        public static string getTwoDigit(int value) { string str = (value % 60).ToString(); return str.Length > 1 ? str : "0" + str; }

        /// <summary>
        /// Returns the first bean whose eventCode and eventType both match, or null when none does.
        /// The arguments come in the order code then type, the reverse of getDutyStatusCode. Only
        /// six pairs exist: type 1 with codes 1 to 4, and type 3 with codes 1 and 2. For example,
        /// (2, 3) returns the YM bean, while (3, 2) returns null.
        /// </summary>
        public static EventCodeBean getEvenCodeBean(int eventCode, int eventType)
        {

            List<EventCodeBean> eventCodes;
            EventCodeBean eventCodeBean;
            // A fresh list of new beans is built on every call, so editing a returned bean has no
            // effect on later lookups.
            eventCodes = getEventCodeList();

            for (int i = 0; i < eventCodes.Count; i++)
            {
                eventCodeBean = eventCodes[i];

                if (eventCodeBean.eventCode == eventCode && eventCodeBean.eventType == eventType)
                {
                    return eventCodeBean;
                }
            }
            return null;
        }


        /// <summary>
        /// Returns a new list on each call. The order matters because getTimeZone returns positions
        /// in this list, and inserting or reordering entries changes the index any caller receives
        /// for a given id.
        /// </summary>
        public static List<TimeZoneListModel> getTimeZoneList()
        {
            List<TimeZoneListModel> timeZones = new List<TimeZoneListModel>();

            timeZones.Add(new TimeZoneListModel { TimeZoneId = "Pacific/Honolulu", TimeZoneName = "Hawaii" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Anchorage", TimeZoneName = "Alaska" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Los_Angeles", TimeZoneName = "Pacific Time" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Denver", TimeZoneName = "Mountain Time" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Chicago", TimeZoneName = "Central Time" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/New_York", TimeZoneName = "Eastern Time" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Halifax", TimeZoneName = "Atlantic Time (Canada)" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/St_Johns", TimeZoneName = "Newfoundland" });
            timeZones.Add(new TimeZoneListModel { TimeZoneId = "America/Godthab", TimeZoneName = "Greenland" });

            return timeZones;
        }
        /// <summary>
        /// Returns the zero-based position of the id in getTimeZoneList, or 2 when the id is absent
        /// or null. For example, America/Denver gives 3, and an unknown id gives 2, the Pacific
        /// Time entry.
        /// </summary>
        public static int getTimeZone(string timeZoneId)
        {
            int index = getTimeZoneList().FindIndex(x => x.TimeZoneId == timeZoneId);
            if (index == -1) { index = 2; }
            return index;
        }

        /// <summary>
        /// Builds the six recognised duty-status events with ids 1 to 6. Type 1 holds OFF, SB, D
        /// and ON under codes 1 to 4. Type 3 holds PC and YM under codes 1 and 2, so for those two
        /// the id and the event code differ.
        /// </summary>
        public static List<EventCodeBean> getEventCodeList()
        {
            List<EventCodeBean> eventCodeBeanList = new List<EventCodeBean>();
            EventCodeBean eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 1;
            eventCodeBean.name = "OFF";
            eventCodeBean.eventType = 1;
            eventCodeBean.eventCode = 1;
            eventCodeBean.eventCodeDescription = "Driver's Duty Status changed to OFF DUTY";
            eventCodeBeanList.Add(eventCodeBean);

            eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 2;
            eventCodeBean.name = "SB";
            eventCodeBean.eventType = 1;
            eventCodeBean.eventCode = 2;
            eventCodeBean.eventCodeDescription = "Driver's Duty Status changed to SLEEPER BERTH";
            eventCodeBeanList.Add(eventCodeBean);

            eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 3;
            eventCodeBean.name = "D";
            eventCodeBean.eventType = 1;
            eventCodeBean.eventCode = 3;
            eventCodeBean.eventCodeDescription = "Driver's Duty Status changed to DRIVING";
            eventCodeBeanList.Add(eventCodeBean);

            eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 4;
            eventCodeBean.name = "ON";
            eventCodeBean.eventType = 1;
            eventCodeBean.eventCode = 4;
            eventCodeBean.eventCodeDescription = "Driver's Duty Status changed to ON DUTY";
            eventCodeBeanList.Add(eventCodeBean);


            // From here on the event type switches to 3 and the event code restarts at 1, while
            // the id continues at 5.
            eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 5;
            eventCodeBean.name = "PC";
            eventCodeBean.eventType = 3;
            eventCodeBean.eventCode = 1;
            eventCodeBean.eventCodeDescription = "Driver indicates Authorized Personal Use of CMV";
            eventCodeBeanList.Add(eventCodeBean);

            eventCodeBean = new EventCodeBean();
            eventCodeBean.id = 6;
            eventCodeBean.name = "YM";
            eventCodeBean.eventType = 3;
            eventCodeBean.eventCode = 2;
            eventCodeBean.eventCodeDescription = "Driver indicates Yard Moves";
            eventCodeBeanList.Add(eventCodeBean);


            return eventCodeBeanList;
        }


        /// <summary>
        /// Turns an event type and code into a short code. A type with no case below returns the
        /// empty string that code starts as.
        /// </summary>
        public static string getDutyStatusCode(int eventType, int eventCode)
        {

            string code = "";

            switch (eventType)
            {

                // Type 1 treats every code other than 1, 2 or 3 as ON, including 0 and 4.
                case 1:
                    if (eventCode == 1)
                    {
                        code = "OFF";
                    }
                    else if (eventCode == 2)
                    {
                        code = "SB";
                    }
                    else if (eventCode == 3)
                    {
                        code = "D";
                    }
                    else
                    {
                        code = "ON";
                    }
                    break;

                // Type 2 only tells code 1 apart; every other code gives ILR.
                case 2:
                    if (eventCode == 1)
                    {
                        code = "ILC";
                    }
                    else
                    {
                        code = "ILR";
                    }
                    break;

                // Type 3 gives PC for 1, YM for 2 and CLR for any other code.
                case 3:
                    if (eventCode == 1)
                    {
                        code = "PC";
                    }
                    else if (eventCode == 2)
                    {
                        code = "YM";
                    }
                    else
                    {
                        code = "CLR";
                    }
                    break;

                // Type 4 ignores the code and always gives CR.
                case 4:
                    code = "CR";

                    break;

                // Type 5 leaves the code empty for anything other than 1 or 2.
                case 5:
                    if (eventCode == 1)
                    {
                        code = "IN";
                    }
                    else if (eventCode == 2)
                    {
                        code = "OUT";
                    }

                    break;

                // Type 6 groups codes in pairs: 1 or 2 give EU, 3 or 4 give ED, and any other code
                // stays empty.
                case 6:

                    if (eventCode == 1 || eventCode == 2)
                    {
                        code = "EU";
                    }
                    else if (eventCode == 3 || eventCode == 4)
                    {
                        code = "ED";
                    }

                    break;

                // Type 7 gives MF, MC, DD and DC for codes 1 to 4 in turn, and an empty code
                // otherwise.
                case 7:

                    if (eventCode == 1 || eventCode == 2)
                    {
                        code = (eventCode == 1) ? "MF" : "MC";
                    }
                    else if (eventCode == 3 || eventCode == 4)
                    {
                        code = (eventCode == 3) ? "DD" : "DC";
                    }
                    break;
            }

            return code;
        }

        /// <summary>
        /// Indexed by violation id, so each position carries meaning. Index 0 is N/A, and the other
        /// 31 entries are the section strings that violationInfoGet switches on. Appending entries
        /// keeps existing ids valid, but inserting or reordering changes what every id resolves to.
        /// </summary>
        private static string[] _ViolationList = new string[]
{
"N/A",
"3C",
"6(2a)",
"6(2b)",
"7(1a)",
"7(1b)",
"12A",
"12B",
"13A",
"13B",
"13C",
"14A",
"14C",
"16B",
"16D",
"25",
"26",
"27A",
"27B",
"29A",
"37.15(1)(a)(i)",
"37.15(1)(a)(ii)",
"37.15(1)(b)(i)",
"37.15(1)(b)(ii)",
"37.15(2)(a)",
"37.15(2)(b)",
"63(2)(a)",
"11 Hrs 395.3(a)(3)(i)",
"Take 30 min Rest",
"14 Hrs 395.3(a)(2)",
"60 Hrs 395.3(b)(1)",
"70 Hrs 395.3(b)(2)"
};

        /// <summary>
        /// Negative ids and id 0 both give N/A, and ids 1 to 31 give a section string. An id of 32
        /// or more throws IndexOutOfRangeException from the array access.
        /// </summary>
        public static string getViolation(int violationId)
        {
            if (violationId < 0) { return "N/A"; }
            return _ViolationList[violationId];
        }

        /// <summary>
        /// Looks up the title, explanation and rule id for a section string by exact,
        /// case-sensitive match, and always returns the input as section. An unmatched or null
        /// rule, N/A included, gives an empty title and detail with ruleId 0. violationId is never
        /// set here, so it keeps its default of 0.
        /// </summary>
        public static ViolationModel violationInfoGet(string rule)
        {

            string title = "";
            string detail = "";
            int ruleId = 0;

            switch (rule)
            {
                #region [Canadian Rules]
                case "3C":
                    title = "Must not drive beyond 13 hours without taking 8 consecutive hours off-duty";
                    detail = "According to Canadian law the aggregate of the driving time immediately preceding and immediately following the resting time in the sleeper berth does not exceed 13 hours in total.";
                    ruleId = 5;
                    break;
                case "6(2a)":
                    title = "Must not drive beyond 13 hours without taking 8 consecutive hours off-duty";
                    detail = "Canadian law permits you to only drive 13 hours after taking 8 consecutive hours off-duty. You are required to take another 8 consecutive hours off before driving is permitted.";
                    ruleId = 5;
                    break;
                case "6(2b)":
                    title = "Must not drive after 15 hours of on-duty time unless 8 consecutive hours of off-duty time is taken.";
                    detail = "Canadian law permits you to only be on-duty for 15 hours after taking 8 consecutive hours off-duty. You will be required to take another 8 consecutive hours off before driving is permitted.";
                    ruleId = 5;
                    break;
                case "7(1a)":
                    title = "Must not drive beyond 4 hours without taking 10 consecutive minutes of off duty or non-driving time.";
                    detail = "Canadian law permits you to only drive 4 hours after taking 10 consecutive minutes of off-duty or non-driving time. You are required to take another 10 consecutive minutes off before driving is permitted.";
                    ruleId = 5;
                    break;
                case "7(1b)":
                    title = "Must not drive beyond 6 hours without taking 30 consecutive minutes of off duty or non-driving time.";
                    detail = "Canadian law permits you to only drive 6 hours after taking 30 consecutive minutes of off-duty or non-driving time. You are required to take another 30 consecutive minutes off before driving is permitted.";
                    ruleId = 5;
                    break;
                case "12A":
                    title = "Maximum 13 hours of driving in a day";
                    detail = "Canadian law permits you to drive for a maximum of 13 hours in any 24 hours period based on when your 24 hours period starts. Most drivers prefer mid-night to mid-night as their 24 hours period.";
                    ruleId = 1;
                    break;
                case "12B":
                    title = "No driving after 14 hours on-duty in a day";
                    detail = "Canadian law permits you to be on-duty (on-duty and driving) for 14 hours in a 24 hours period based on when your 24 hours period starts. You cannot drive after 14 hours of on-duty in a day. Most drivers prefer a mid-night to mid-night period.";
                    ruleId = 1;
                    break;
                case "13A":
                    title = "Must not drive beyond 13 hours without taking 8 consecutive hours off - duty";
                    detail = "Canadian law permits you to only drive 13 hours after taking 8 consecutive hours off - duty or sleeper-berth or any combination of off - duty and / or sleeper - berth.You are required to take another 8 consecutive hours off before driving is permitted.";
                    ruleId = 1;
                    break;
                case "13B":
                    title = "Must not drive after 14 hours of on - duty time unless 8 consecutive hours of off-duty time is taken.";
                    detail = "Canadian law permits you to only be on - duty for 14 hours after taking 8 consecutive hours off - duty or sleeper - berth or any combination of off - duty and / or sleeper - berth.You will be required to take another 8 consecutive hours off before driving is permitted.";
                    ruleId = 1;
                    break;
                case "13C":
                    title = "Must not drive beyond 16 hours of elapsed time after last 8 consecutive hours off - duty";
                    detail = "Canadian law permits you to only have 16 hours of elapsed time after taking 8 consecutive hours off - duty or sleeper - berth or any combination of off - duty and / or sleeper - berth.You are required to take another 8 consecutive hours off before driving is permitted.Drivers normally refer to this as their work - shift.";
                    ruleId = 1;
                    break;
                case "14A":
                    title = "Must have minimum 10 hours off - duty in a day.";
                    detail = "Canadian law requires you to have a minimum of 10 hours off-duty or sleeper-berth or any combination of off - duty and sleeper-berth time in a 24 hours period depending on when you consider your 24 hours to start.Most drivers prefer mid-night to mid-night as their 24 hours period. ";
                    ruleId = 1;
                    break;
                case "14C":
                    title = "Must have minimum 2 hours off-duty in a day that is not part of 8 consecutive required hours.";
                    detail = "Canadian law requires minimum 2 hours off-duty or sleeper-berth or any combination of off - duty and sleeper-berth that is not part of the 8 consecutive hours. Off - duty time must be in blocks of not less than 30 minutes each to be considered towards minimum of 10 hours of required off-duty in a day.";
                    ruleId = 1;
                    break;
                case "16B":
                    title = "Must take 20 hours off-duty in 2 days when deferring off-duty time.";
                    detail = "Canadian law requires minimum 20 hours off-duty in 2 days if you are deferring off - duty time.This is the total of Day 1 and Day 2.You cannot defer any part of the 8 consecutive hours of required off - duty time.";
                    ruleId = 1;
                    break;
                case "16D":
                    title = "Must not exceed 26 hours of drive time in 2 days.";
                    detail = "Canadian law permits you to only have 26 hours of drive time in 2 days if you are deferring off - duty time.This is your Day 1 and Day 2 total.";
                    ruleId = 1;
                    break;
                case "25":
                    title = "Must not drive unless 24 consecutive off-duty hours are taken in the preceding 14 days.";
                    detail = " Canadian law requires a minimum 24 consecutive off-duty hours or sleeper - berth hours or any combination of off-duty and sleeper-berth to be taken every 14 days.Your 24 hours can be part of cycle reset if you wish.";
                    ruleId = 1;
                    break;
                case "26":
                    title = "Must not drive after 70 hours on-duty in 7 days.";
                    detail = "Canadian law does not permit you to drive after 70 hours on-duty time in any period of 7 days. You can take 36 hours off-duty or sleeper-berth or any combination of to reset your cycle 1 or you can wait until the 8th day to gain hours back. ";
                    ruleId = 1;
                    break;
                case "27A":
                    title = " Must not drive after 120 hours on-duty in 14 days.";
                    detail = "Canadian law does not permit you to drive after 120 hours on-duty time in any period of 14 days.You can take 72 hours off-duty or sleeper-berth or any combination thereof to reset your cycle 2 or you can wait until the 15th day to gain hours back.";
                    ruleId = 2;
                    break;
                case "27B":
                    title = "Must not drive after 70 hours on-duty unless 24 consecutive off-duty hours is taken.";
                    detail = "Canadian law does not permit you to drive after 70 hours on-duty unless you have taken 24 consecutive hours off - duty or in sleeper - berth or any combination thereof.  Your 24 hours can be part of cycle reset if you wish.";
                    ruleId = 2;
                    break;
                case "29A":
                    title = "Must take minimum 36 consecutive hours off - duty to switch to cycle 2 from cycle 1.";
                    detail = "Canadian law requires a minimum of 36 consecutive hours off - duty or sleeper-berth or any combination of off - duty and sleeper before switching to cycle 2 from cycle 1.";
                    ruleId = 1;
                    break;

                case "37.15(1)(a)(i)":
                    title = "Must not drive beyond 13 hours without taking 9 consecutive hours off-duty";
                    detail = "Canadian law permits you to only drive 13 hours after taking 9 consecutive hours off-duty or sleeper-berth or any combination of off-duty and/or sleeper-berth. You are required to take another 9 consecutive hours off before driving is permitted.";
                    ruleId = 6;
                    break;
                case "37.15(1)(a)(ii)":
                    title = "Must not drive after 15 hours of on-duty time unless 9 consecutive hours of off-duty time is taken.";
                    detail = "Canadian law permits you to only be on-duty for 15 hours after taking 9 consecutive hours off-duty or sleeper-berth or any combination of off-duty and/or sleeper-berth. You will be required to take another 9 consecutive hours off before driving is permitted.";
                    ruleId = 6;
                    break;
                case "37.15(1)(b)(i)":
                    title = "Must not drive beyond 15 hours of elapsed time after last 9 consecutive hours off-duty";
                    detail = "Canadian law permits you to only have 15 hours of elapsed time after taking 9 consecutive hours off-duty or sleeper-berth or any combination of off-duty and/or sleeper-berth. You are required to take another 9 consecutive hours off before driving is permitted. Drivers normally refer to this as their work-shift.";
                    ruleId = 6;
                    break;
                case "37.15(1)(b)(ii)":
                    title = "Must not drive unless 24 consecutive off-duty hours are taken in every period of 7 days.";
                    detail = "Canadian law requires a minimum 24 consecutive off-duty hours or sleeper-berth hours or any combination of off-duty and sleeper-berth to be taken every 7 days.";
                    ruleId = 6;
                    break;
                case "37.15(2)(a)":
                    title = "Must not drive after 65 hours of driving time in 7  consecutive days.";
                    detail = "Canadian law does not permit you to drive after 65 hours of driving time in any period of 7 consecutive days. You can wait until the 8th day to gain hours back.";
                    ruleId = 6;
                    break;
                case "37.15(2)(b)":
                    title = "Must not drive after 80 hours of on-duty time in 7  consecutive days.";
                    detail = "Canadian law does not permit you to drive after 80 hours of on-duty time in any period of 7 consecutive days. You can wait until the 8th day to gain hours back.";
                    ruleId = 6;
                    break;
                case "63(2)(a)":
                    title = "Must not drive unless at least 3 period of off-duty time each at least 24 hours long are taken in any period of 24 days.";
                    detail = "Canadian law requires at least 3 period of consecutive off-duty hours  each at least 24 hours long or sleeper-berth hours or any combination of off-duty and sleeper-berth to be taken in any period of 24 days.";
                    ruleId = 7;
                    break;
                #endregion

                #region [US Rules]

                // Two labels share this branch: the plain section and the same text with the
                // EGREGIOUS suffix both give identical texts and ruleId 3.
                case "11 Hrs 395.3(a)(3)(i)":
                case "11 Hrs 395.3(a)(3)(i) ***EGREGIOUS***":
                    title = "Must not drive beyond 11 hours without taking 10 consecutive hours off - duty";
                    detail = "US law permits you to only drive 11 hours after taking 10 consecutive hours off - duty or sleeper-berth or any combination of off - duty and / or sleeper - berth.You are required to take another 10 consecutive hours off before driving is permitted.";
                    ruleId = 3;
                    break;
                case "Take 30 min Rest":
                    title = "Must not drive if more than 8 hours have passed since the end of last minimum of 30 minutes of off - duty or sleeper.";
                    detail = "US law only permits you to drive for a maximum of 8 hours since the last 30 minutes of off - duty or sleeper - berth time.You must take a minimum of 30 consecutive minute off - duty or sleeper - berth or any combination off - duty and sleeper - berth.";
                    ruleId = 3;
                    break;
                case "14 Hrs 395.3(a)(2)":
                    title = "Must not drive after 14 hours following 10 consecutive hours off-duty";
                    detail = "US law permits you to only have 14 hours of elapsed time after 10 consecutive hours off - duty or sleeper - berth or any combination off - duty and / or sleeper - berth.You are required to take another 10 consecutive hours off before driving is permitted.Drivers normally refer to this as their work - shift.";
                    ruleId = 3;
                    break;
                // This is the only section mapped to ruleId 4, which getRule names US 60hr/7days;
                // the 70-hour section below maps to 3.
                case "60 Hrs 395.3(b)(1)":
                    title = "Must not drive after 60 hours on-duty within 7 days.";
                    detail = "US law does not permit you to drive after 60 hours on-duty time in any 7 days period. You can take 34 hours off-duty or sleeper-berth or any such combination to reset or you can wait until the 9th day to gain the hours back.";
                    ruleId = 4;
                    break;
                case "70 Hrs 395.3(b)(2)":
                    title = "Must not drive after 70 hours on - duty within 8 days.";
                    detail = "US law does not permit you to drive after 70 hours on-duty time in any 8 days period. You can take 34 hours off-duty or sleeper-berth or any such combination to reset or you can wait until the 9th day to gain the hours back. ";
                    ruleId = 3;
                    break;

                    #endregion
            }

            return new ViolationModel { section = rule, title = title, detail = detail, ruleId = ruleId };
        }

        #region [Time]

        /// <summary>
        /// Looks up a zone with TimeZoneInfo.FindSystemTimeZoneById and returns null instead of
        /// throwing when the id is unknown or the zone data is invalid. Callers must handle a null
        /// result. Other exception types, such as the one for a null id, are not caught.
        /// </summary>
        public static System.TimeZoneInfo OlsonTimeZoneToTimeZoneInfo(string olsonTimeZoneId)
        {
            System.TimeZoneInfo tzi = null;
            try
            {
                tzi = System.TimeZoneInfo.FindSystemTimeZoneById(olsonTimeZoneId);
            }
            catch (TimeZoneNotFoundException)
            {
            }
            catch (InvalidTimeZoneException)
            {
            }

            return tzi;
        }


        /// <summary>
        /// Returns the current wall-clock time in the active zone. That zone is _Get_Time_Zone when
        /// it is non-empty, otherwise _CompanyTimeZoneId, which is only filled once
        /// GetLoginSharedPreference has run.
        /// </summary>
        public static DateTime newDate()
        {
            var timeZoneId = string.IsNullOrEmpty(_Get_Time_Zone) ? _CompanyTimeZoneId : _Get_Time_Zone;
            DateTime utcDateTime = DateTime.UtcNow;
            DateTime convertedDate = System.TimeZoneInfo.ConvertTime(utcDateTime,System.TimeZoneInfo.Utc, OlsonTimeZoneToTimeZoneInfo(timeZoneId));
            return convertedDate;
        }

        /// <summary>
        /// Does the same conversion as newDate() but for an explicit zone id, ignoring both static
        /// zone fields.
        /// </summary>
        public static DateTime newDate(string TimeZoneId)
        {
            DateTime utcDateTime = DateTime.UtcNow;
            DateTime convertedDate = System.TimeZoneInfo.ConvertTime(utcDateTime, System.TimeZoneInfo.Utc, OlsonTimeZoneToTimeZoneInfo(TimeZoneId));
            return convertedDate;
        }

        /// <summary>
        /// Rounds the gap to whole minutes before formatting. For example, 90 seconds is 1.5
        /// minutes and rounds to 2, and 150 seconds is 2.5 minutes and also rounds to 2, because
        /// Math.Round rounds halves to even by default. A toDate earlier than fromDate gives a
        /// negative count.
        /// </summary>
        public static string getDuration(DateTime fromDate, DateTime toDate)
        {
            return getTimeFromMinute((int)(Math.Round((toDate - fromDate).TotalMilliseconds / (60 * 1000))));
        }

        /// <summary>
        /// Hours do not wrap at 24, and only single digits are padded, so 125 gives 02:05 and 1500
        /// gives 25:00.
        /// </summary>
        public static string getTimeFromMinute(int totalMinutes)
        {
            string hours = (totalMinutes / 60).ToString();
            hours = hours.Length == 1 ? "0" + hours : hours;

            string minutes = (totalMinutes % 60).ToString();
            minutes = minutes.Length == 1 ? "0" + minutes : minutes;

            return hours + ":" + minutes;
        }

        /// <summary>
        /// Splits the total into whole hours, the minutes left after those hours, and the remaining
        /// seconds. For example, 3725 gives 01:02:05.
        /// </summary>
        public static string getTimeFromSeconds(int totalSeconds)
        {
            String hours = Convert.ToString(totalSeconds / 3600);
            hours = hours.Length == 1 ? "0" + hours : hours;
            String minutes = Convert.ToString(totalSeconds % 3600 / 60);
            minutes = minutes.Length == 1 ? "0" + minutes : minutes;
            String seconds = Convert.ToString(totalSeconds % 60);
            seconds = seconds.Length == 1 ? "0" + seconds : seconds;

            return (hours + ":" + minutes + ":" + seconds);
        }

        /// <summary>
        /// Parses with Convert.ToDateTime, which uses the current culture, throws FormatException
        /// on text it cannot parse and returns DateTime.MinValue for null, so a null string gives
        /// 0.
        /// </summary>
        public static int TotalMinuteGet(string d)
        {
            return TotalMinuteGet(Convert.ToDateTime(d));
        }

        /// <summary>
        /// Counts minutes since midnight from the time of day only, dropping the date and the
        /// seconds, so 14:35:59 on any day gives 875.
        /// </summary>
        public static int TotalMinuteGet(DateTime date)
        {
            return (date.Hour * 60) + date.Minute;
        }
        /// <summary>
        /// Names rule ids 1 to 4. Any other id, including 0 and the values 5 to 7 that
        /// violationInfoGet can return, gets the same Cycle 1 text as id 1.
        /// </summary>
        public static string getRule(int ruleId)
        {

            string rule = "Canada 70hr/7days - Cycle 1";
            switch (ruleId)
            {
                case 1:
                    rule = "Canada 70hr/7days - Cycle 1";
                    break;
                case 2:
                    rule = "Canada 120hr/14days - Cycle 2";
                    break;
                case 3:
                    rule = "US 70hr/8days";
                    break;
                case 4:
                    rule = "US 60hr/7days";
                    break;
            }

            return rule;
        }


        #endregion
        #region [Base Static Variable]

        /// <summary>
        /// Filled by GetLoginSharedPreference. _TOKEN goes into each vehicle and reference-data
        /// request URL, and _CompanyId into all of them except VehicleDetail, so both must be
        /// loaded before those calls.
        /// </summary>
        public static string _TOKEN = "";
        public static int _CompanyId = 0;
        public static int _UserId = 0;
        public static string _UserName = "";
        public static string _RECHARGE_LINK = "";
        public static string _FIRSTNAME = "";
        public static string _LASTNAME = "";
        public static string _REFERRALCODE = "";
        public static string _CompanyName = "";
        public static string _REFERRAL_LINK = "";
        /// <summary>
        /// Empty until GetLoginSharedPreference runs, and newDate reads it only when _Get_Time_Zone
        /// is empty.
        /// </summary>
        public static string _CompanyTimeZoneId = "";
        public static string _MobileNo = "";
        public static string _Email = "";
        public static bool _DEditFg = false;

        public static int _Flag = 0;
        public static string d1 = "MMM, dd dddd, yyyy";//Mar, 12 Saturday, 2016 example
        public static string d2 = "yyyy-MM-dd";//1999-12-31 example
        public static string d3 = "yyyy-MM-dd";
        public static string d4 = "ddd dd, yyyy";//Sat 12, 2016
        public static string d5 = "MMM dd, yyyy";//Mar 12, 2016
        public static string t1 = "HH:mm:ss";//16:35:00
        public static string _GET_SHIPPINGNO = "";
        public static string _GET_TRAILERNO = "";
        public static string _GET_UNITNO = "";
        public static string _GET_VIN = "";
        /// <summary>
        /// When non-empty, this overrides the company zone in newDate().
        /// </summary>
        public static string _Get_Time_Zone = "";
        public static string _GET_ODOMETER_START_TIME = "";
        public static string _GET_ODOMETER_END_TIME = "";
        public static string _TOTAL_DISTANCE = "";
        /// <summary>
        /// These shared lists start out empty rather than null, so they can be enumerated before
        /// anything has been loaded into them.
        /// </summary>
        public static List<VehicleModel> vechileList = new List<VehicleModel>();
        public static List<AnnotationModel> AnnotationList = new List<AnnotationModel>();
        public static List<LocationModel> locations = new List<LocationModel>();
        public static List<DevicesListModel> devicesListModels = new List<DevicesListModel>();
        public static DriverModel driverData = new DriverModel();




        #endregion

        #region [Home Screen Methods]
        /// <summary>
        /// True only for full internet access; the constrained, local-only, none and unknown states
        /// all return false.
        /// </summary>
        public static bool IsInternet()
        {
            return Connectivity.NetworkAccess == NetworkAccess.Internet;
        }

        /// <summary>
        /// Shows a one-button dialog on the current main page, so Application.Current.MainPage must
        /// already be set. The task completes when the user dismisses the dialog.
        /// </summary>
        public static async Task ShowAlert(string title, string message)
        {
            await Xamarin.Forms.Application.Current.MainPage.DisplayAlert(title, message, "OK");
        }

        public static async Task ShowOfflineAlert()
        {
            await ShowAlert("Network Error", "Please check your network connection.");
        }

        /// <summary>
        /// Runs at most once per calendar day. The stored date defaults to today, so the first call
        /// goes ahead, and a completed check stores tomorrow's date so later calls on the same day
        /// skip the request.
        /// </summary>
        public static async Task VersionCheck()
        {
            try
            {
                if(Preferences.Get("version_check_date", DateTime.Now.Date) <= DateTime.Now.Date)
                {

                    var _updateInfo = await AppInfoModel.ApplicationInfoGet();

                    // Compares the server's version code with the build string parsed as an
                    // integer. A non-numeric build string throws, and the catch below ends the
                    // check.
                    if (_updateInfo.VersionCode > Convert.ToInt32(AppInfo.BuildString))
                    {

                        // A release whose VersionDate is at least 15 days before now (UTC)
                        // triggers UpdateApp without asking, while a newer release only prompts.
                        // For example, a version dated 20 days ago updates directly, and one dated
                        // 3 days ago shows Update and Cancel.
                        if(DateTime.UtcNow.Subtract(Convert.ToDateTime(_updateInfo.VersionDate)).TotalDays >= 15)
                        {
                            DependencyService.Get<IUpdateApp>().UpdateApp();
                        }
                        else
                        {
                            if (await Xamarin.Forms.Application.Current.MainPage.DisplayAlert("New Version Available", "New version of " + AppInfo.Name + " App is available. Please click on update button to get latest version.", "Update", "Cancel"))
                                DependencyService.Get<IUpdateApp>().UpdateApp();
                        }                        
                        
                    }
                    // Reached only when nothing above threw. After a failure the stored date stays
                    // unchanged, so the next call tries again.
                    Preferences.Set("version_check_date", DateTime.Now.Date.AddDays(1));

                }
            }
            catch(Exception ex)
            {
                
            } 

            
        }

        #endregion
    }
}
