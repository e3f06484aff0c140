/*
 * One day of the driver's recap, with driving and on-duty times as strings, and the call that
 * fetches a date range. RECAP_GET takes the driver, from and to dates, time zone and token, and an
 * empty answer gives an empty list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class RecapModel
    {
        public string LogDate { get; set; }
        public string DrivingTime { get; set; }
        public string OnDutyTime { get; set; }

        public static async Task<List<RecapModel>> ListRecap(string driverId, string fromDate, string toDate, string timeZoneId)
        {
            var Url = string.Format(ServiceModel.RECAP_GET, driverId, fromDate, toDate, timeZoneId, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<RecapModel>>(response);
            }
            return new List<RecapModel>();
        }
    }
}
