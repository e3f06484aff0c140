/*
 * Loads one day's events for a user and annotates each one for display. It then writes daily
 * summaries (shipping, trailer, unit and VIN lists, per-vehicle start and end odometers and total
 * distance) into static Utility fields. The fetched list is kept in the static _eventList, so
 * DutyStatusGet only sees data after EventList has run. StatusHoursGet totals durations per
 * status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Connect.Driver.Model;


namespace Connect.Driver.ViewModel
{
    public class ElogViewModel
    {
        public static List<EventModel> _eventList = new List<EventModel>();
        public static string OffDuty = "00:00";

        public static async Task<List<EventModel>> EventList(string userid, string logDate)
        {
            // Events with EventType 2 are dropped before any annotation, so none of the later
            // steps see them.
            _eventList = await EventModel.ListEvent(userid, logDate);
            _eventList = _eventList.Where(x => x.EventType != 2).ToList();

            for (int i = 0; i < _eventList.Count; i++)
            {
                var bean = _eventList[i];
                bean.Trip = "Odo: " + bean.OdometerReading.ToString() +
                            " Km , Eng. Hrs: " + bean.EngineHours.ToString();

                // Convert.ToDateTime parses with the current culture and throws on text it cannot
                // parse.
                bean.StatusTime = Convert.ToDateTime(bean.EventDateTime).ToString("hh:mm:ss tt");
                bean.GetStatus = Utility.getDutyStatusCode(bean.EventType, bean.EventCode);
                // Type 1 with code 3 gives "departed", type 1 with code 4 gives "arrived at", and
                // anything else gives an empty string.
                bean.ShipStatus = (bean.EventType == 1 && bean.EventCode == 3)
                    ? "departed" : (bean.EventType == 1 && bean.EventCode == 4) ? "arrived at" : "";
                bean.GetOdometerReading = bean.OdometerReading.ToString();

                // The duration runs to the earliest later event of type 1 or 3. If there is none,
                // it runs to Utility.newDate(). For example, 08:00:00 to 10:30:00 gives 9000
                // seconds.
                if (bean.EventType <= 3)
                {
                    EventModel nextEvent = _eventList.Where(x =>
                    Convert.ToDateTime(x.EventDateTime) > Convert.ToDateTime(bean.EventDateTime) &&
                    (x.EventType == 1 || x.EventType == 3))
                    .OrderBy(x => Convert.ToDateTime(x.EventDateTime)).FirstOrDefault();

                    DateTime toDateTime = Utility.newDate();
                    if (nextEvent != null)
                    {
                        toDateTime = Convert.ToDateTime(nextEvent.EventDateTime);
                    }
                    var diff = toDateTime.Subtract(Convert.ToDateTime(bean.EventDateTime)).TotalSeconds;
                    bean.Duration = Utility.getTimeFromSeconds((int)(diff));
                }
            }
            // Runs before the descending sort, so the summaries work on the list in fetch order.
            LoadDailylogInfo();
            _eventList = _eventList.OrderByDescending(x => Convert.ToDateTime(x.EventDateTime)).ToList();
            return _eventList;
        }

        private static void LoadDailylogInfo()
        {
            Utility._GET_SHIPPINGNO = string.Join(", ", _eventList.Where(x => !string.IsNullOrEmpty(x.ShippingNo)).Select(x => x.ShippingNo).Distinct());
            Utility._GET_TRAILERNO = string.Join(", ", _eventList.Where(x => !string.IsNullOrEmpty(x.TrailerNo)).Select(x => x.TrailerNo).Distinct());
            Utility._GET_UNITNO = string.Join(", ", _eventList.Where(x => !string.IsNullOrEmpty(x.UnitNo)).Select(x => x.UnitNo).Distinct());
            Utility._GET_VIN = string.Join(", ", _eventList.Where(x => !string.IsNullOrEmpty(x.VIN)).Select(x => x.VIN).Distinct());

            // For each vehicle, takes the odometer of its earliest event. The values are joined
            // per vehicle, for example "1200, 5400" for two vehicles. A group is never empty, so
            // FirstOrDefault never returns null here.
            var start_list = _eventList
                .GroupBy(x => x.VehicleId).Select(x => x.OrderBy(y => Convert.ToDateTime(y.EventDateTime))
                .FirstOrDefault().OdometerReading.ToString()).ToArray();

            var end_list = _eventList
                .GroupBy(x => x.VehicleId).Select(x => x.OrderByDescending(y => Convert.ToDateTime(y.EventDateTime))
                .FirstOrDefault().OdometerReading).ToArray();

            Utility._GET_ODOMETER_START_TIME = string.Join(", ", start_list);
            Utility._GET_ODOMETER_END_TIME = string.Join(", ", end_list);
            Utility._TOTAL_DISTANCE = CalculateDistance().ToString();
        }

        public static List<DutyStatus> DutyStatusGet()
        {
            // Keeps events of type 1 or 3 with a positive code from the shared list, which
            // EventList left sorted newest first.
            var _list = _eventList.Where(x => (x.EventType == 1 || x.EventType == 3) && x.EventCode > 0).ToList();
            return EventModel.DutyStatusGet(_list);
        }

        public static List<DutyStatus> StatusHoursGet(List<DutyStatus> list)
        {
            // Merges entries with the same Status into one and sums their durations. For example,
            // two entries with durations 30 and 45 become one entry with 75.
            return list.GroupBy(x => x.Status).Select(x => new DutyStatus()
            {
                Status = x.Key,
                Duration = x.Sum(y => y.Duration)
            }).ToList();
        }

        private static double CalculateDistance()
        {
            double distance = 0;

            // Candidates are sorted by vehicle and then by time. Each one is paired with the first
            // later event of the same vehicle, in the list's current order.
            var list = _eventList.Where(x => x.EventType == 2 || (x.EventType == 1 && x.EventCode == 3))
                .OrderBy(x => x.VehicleId).ThenBy(x => Convert.ToDateTime(x.EventDateTime)).ToList();

            foreach (var bean in list)
            {
                var vehicleId = bean.VehicleId;
                var originalEvent_Odo = bean.OdometerReading;
                var eventDate = Convert.ToDateTime(bean.EventDateTime);

                var next = _eventList.Where(x =>
                Convert.ToDateTime(x.EventDateTime) > eventDate &&
                x.VehicleId == vehicleId &&
                x.EventType <= 3).FirstOrDefault();

                // With no later event, odo_next stays 0, so diff is negative and nothing is added.
                double odo_next = 0;
                if (next != null)
                {
                    odo_next = next.OdometerReading;
                }
                var diff = odo_next - originalEvent_Odo;
                // Only positive gains are counted. For example, a departure at 100 followed by an
                // event at 130 adds 30, and a reading that drops adds nothing.
                if (diff > 0)
                    distance = distance + diff;
            }

            return distance;
        }

    }
}
