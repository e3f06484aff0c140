/*
 * Describes a report as the reports service returns it and loads the full list with one GET that
 * carries the session token in its query string. A blank reply, which ServiceModel.GetData gives
 * when offline or on any failed request, becomes an empty list, so callers never receive null from
 * a failed fetch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class ReportsModel
    {
        public string DataIds { get; set; }
        public string FromDate { get; set; }
        public int MaxRange { get; set; }
        public bool MultipleSelectionFg { get; set; }
        public string ReportCode { get; set; }
        public string ReportFor { get; set; }
        public int ReportId { get; set; }
        public string ReportName { get; set; }
        public string SendTo { get; set; }
        public int SendingOption { get; set; }
        public string ToDate { get; set; }
        public int Index { get; set; }

        public static async Task<List<ReportsModel>> ReportsListGet()
        {
            string Url = string.Format("https://api.fleetline.example/FleetApi.svc/Report/Get/?token={0}", Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);
            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<ReportsModel>>(response);
            }

            return new List<ReportsModel>();
        }
    }
}
