/*
 * Holds one recorded position of a vehicle, with its driver, duty status, speed, heading and
 * reefer temperatures, and loads all points for one vehicle on one date.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class TrackRouteModel
    {
        public int CurrentDutyStatus { get; set; }
        public int CurrentStatus { get; set; }
        public string CUrrentStatusDate { get; set; }
        public int DriverId { get; set; }
        public string DriverName { get; set; }
        public decimal Heading { get; set; }
        public decimal Latitude { get; set; }
        public decimal Longitude { get; set; }
        public string LocationDate { get; set; }
        public string LocationAddress { get; set; }
        public bool ReeferFg { get; set; }
        public decimal ReeferTemperature1 { get; set; }
        public decimal ReeferTemperature2 { get; set; }
        public decimal Speed { get; set; }
        public string StatusCode { get; set; }
        public string UnitNo { get; set; }
        public int VehicleId { get; set; }
        public string VehicleType { get; set; }

        public static async Task<List<TrackRouteModel>> TrackRouteGet(int VehicleId, string Date)
        {
            // Date is inserted verbatim and not URL-escaped, so it must already be in the form the
            // service expects. ROUTE_GET is the same template as LOCATION_GET. A blank reply gives
            // an empty list, so a day with no points and a failed request look the same to
            // callers.
            var Url = string.Format(ServiceModel.ROUTE_GET, VehicleId, Date, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<TrackRouteModel>>(response);
            }
            else
            {
                return new List<TrackRouteModel>();
            }
        }
    }
}
