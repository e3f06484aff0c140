/*
 * Carries one log event as the service sends it and turns a day's events into DutyStatus periods,
 * the list DutyStatusGraph draws. ListEvent fills EVENT_GET with the driver id, log date and
 * Utility._TOKEN, and deserializes the JSON list. It gives an empty list on an empty response, so
 * DutyStatusGet then produces no periods.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class EventModel
    {
        public int Id { get; set; }
        public int DriverId { get; set; }
        public int CompanyId { get; set; }
        public int CreatedBy { get; set; }
        public int EventType { get; set; }
        public int EventCode { get; set; }
        public string EventCodeDescription { get; set; }
        public string EventDateTime { get; set; }
        public string LocationDescription { get; set; }
        public double OdometerReading { get; set; }
        public double EngineHours { get; set; }
        public int VehicleId { get; set; }
        public string UnitNo { get; set; }
        public string VIN { get; set; }
        public string TrailerNo { get; set; }
        public string ShippingNo { get; set; }
        public string Comment { get; set; }
        public string MotorCarrier { get; set; }
        public string Manufacturer { get; set; }
        public int Origin { get; set; }
        public int Status { get; set; }
        public int LastEventFg { get; set; }

        public string Trip { get; set; }
        public string StatusTime { get; set; }
        public string GetStatus { get; set; }
        public string ShipStatus { get; set; }
        public string GetOdometerReading { get; set; }
        public string Duration { get; set; }

        public static async Task<List<EventModel>> ListEvent(string driverId, string logDate)
        {
            var Url = string.Format(ServiceModel.EVENT_GET, driverId, logDate, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<EventModel>>(response);
            }
            else
            {
                return new List<EventModel>();
            }
        }

        // Duty events as periods: OFF 1, SB 2, D 3, ON 4 (PC counted as OFF, YM as ON), each lasting
        // to the next event, the last one to now or to the end of its day.
        public static List<DutyStatus> DutyStatusGet(List<EventModel> events)
        {
            // Convert.ToDateTime parses with the current culture, so EventDateTime must be in a
            // form that culture reads. An unparsable date throws FormatException and stops the
            // whole list, while a null date becomes DateTime.MinValue.
            var ordered = events.OrderBy(x => Convert.ToDateTime(x.EventDateTime)).ToList();
            var list = new List<DutyStatus>();

            for (int i = 0; i < ordered.Count; i++)
            {
                var start = Convert.ToDateTime(ordered[i].EventDateTime);
                // The last event's default end is the midnight after it starts. For example, a
                // 21:30 event on a past day lasts 150 minutes, to 00:00.
                var end = start.Date.AddDays(1);
                if (i + 1 < ordered.Count)
                {
                    end = Convert.ToDateTime(ordered[i + 1].EventDateTime);
                }
                else if (Utility.newDate() < end)
                {
                    end = Utility.newDate();
                }

                int status = ordered[i].EventCode;
                // Only type 3 events are remapped here. Events of any other type keep EventCode as
                // their status unchanged.
                if (ordered[i].EventType == 3)
                {
                    status = ordered[i].EventCode == 1 ? 1 : 4;
                }

                list.Add(new DutyStatus
                {
                    Status = status,
                    StartTime = start,
                    Duration = Math.Max(0, (int)Math.Round((end - start).TotalMinutes))
                });
            }
            return list;
        }
    }
}
