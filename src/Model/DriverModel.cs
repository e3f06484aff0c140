/*
 * Holds the driver's remaining-minute figures and the current rule and violation ids. DailylogInfo
 * fills DRIVER_GET with the company, user and token from Utility, and returns null on an empty
 * response, unlike the empty objects the other models return. DefaultDailyLog builds an object
 * with only the user id and company time zone set, leaving every counter at 0.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class DriverModel
    {
        public int UserId { get; set; }
        public string TimeZoneId { get; set; }
        public int CurrentRule { get; set; }
        public int ViolationId { get; set; }
        // minutes left
        public int DrivingTimeRemaining { get; set; }
        public int WorkShiftRemaining { get; set; }
        public int TimeRemaining70 { get; set; }
        public int TimeRemaining120 { get; set; }
        public int TimeRemainingUs70 { get; set; }

        public static async Task<DriverModel> DailylogInfo()
        {
            var Url = string.Format(ServiceModel.DRIVER_GET, Utility._CompanyId, Utility._UserId, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<DriverModel>(response);
            }
            return null;
        }

        public static DriverModel DefaultDailyLog()
        {
            return new DriverModel
            {
                UserId = Utility._UserId,
                TimeZoneId = Utility._CompanyTimeZoneId
            };
        }
    }
}
