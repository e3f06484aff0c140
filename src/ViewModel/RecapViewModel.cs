/*
 * Fetches recap rows for a driver, a date range and a time zone, and maps each one to a new model.
 * Only the log date, reformatted with Utility.d5, and the driving and on-duty times are carried
 * over.
 */
using Connect.Driver.Model;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.ViewModel
{
    public class RecapViewModel
    {
        public static async Task<List<RecapModel>> RecapList(string driverId, string fromDate, string toDate, string timeZoneId)
        {
            var returnValue = await RecapModel.ListRecap(driverId, fromDate, toDate, timeZoneId);

            var recapList = new List<RecapModel>();
            foreach (var item in returnValue)
            {
                RecapModel recapModel = new RecapModel();
                // Convert.ToDateTime throws on text it cannot parse.
                recapModel.LogDate = System.Convert.ToDateTime(item.LogDate).ToString(Utility.d5);
                recapModel.DrivingTime = item.DrivingTime;
                recapModel.OnDutyTime = item.OnDutyTime;
                recapList.Add(recapModel);
            }
            return recapList;
        }
    }
}
