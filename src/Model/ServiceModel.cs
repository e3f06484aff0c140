/*
 * Collects the service's endpoint templates as constants and performs every HTTP exchange the
 * models make. Models format a template with their arguments, then hand it to GetData or PostData.
 * Each builds a Uri, passes it through Redirect so the CONNECT_DRIVER_SERVER environment variable
 * can point requests at another host, checks Utility.IsInternet, and uses a fresh HttpClient per
 * call. Both return the response body as a string, or an empty string when offline or when the
 * request throws, so callers test for emptiness rather than catching exceptions. GetData also
 * returns empty for non-success statuses, while PostData returns whatever body the server sent.
 */
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class ServiceModel
    {
        public const string DOCUMENT_URL = "https://docs.fleetline.example/upload/";
        /// <summary>
        /// Most templates are built on this base, and their positional placeholders must be filled
        /// with string.Format before the URL reaches GetData or PostData.
        /// </summary>
        public const string SERVICE_URL = "https://api.fleetline.example/FleetApi.svc/";
        #region "Account"
        public const string COMPANY_DETAIL_GET = SERVICE_URL + "api/company/detail/get/?companyId={0}&token={1}";
        public const string COMPANY_DETAIL_POST = SERVICE_URL + "api/company/detail/update";
        public const string USER_LOGIN = SERVICE_URL + "User/Login/?companycode={0}&userName={1}&password={2}&appType=6";
        #endregion "Account"

        #region "Daily Log"
        public const string DRIVER_GET = SERVICE_URL + "api/dailylog/get/?companyId={0}&driverId={1}&token={2}";
        public const string EVENT_GET = SERVICE_URL + "api/dailylog/event/get/?driverId={0}&logDate={1}&token={2}";
        #endregion "DailyLog"

        #region "Device"
        public const string LOCATION_CURRENT_GET = SERVICE_URL + "Location/Current/Get/?companyId={0}&token={1}";
        public const string LOCATION_GET = SERVICE_URL + "Location/Get/?vehicleId={0}&locationDate={1}&token={2}";
        public const string DEVICE_GET = SERVICE_URL + "Device/Get/?companyId={0}&token={1}";
        public const string DEVICE_INFORMATION_GET = SERVICE_URL + "DeviceBalance/Get/?deviceId={0}";
        #endregion "Device"

        #region "Reports"
        public const string REPORTS_LIST_GET = SERVICE_URL + "Report/Get/?token={0}";
        public const string REPORTS_POST = SERVICE_URL + "Report/Save";
        #endregion

        #region "Recap"
        public const string RECAP_GET = SERVICE_URL + "Log/Recap/?driverId={0}&fromDate={1}&toDate={2}&timeZoneId={3}&token={4}";
        #endregion "Recap"

        #region "Vehicle Information"
        public const string VEHICLE_GET = SERVICE_URL + "api/vehicle/get/?companyId={0}&token={1}";
        public const string VEHICLE_GROUP_GET = SERVICE_URL + "api/vehicle/group/get/?companyId={0}&token={1}";
        public const string ANNOTATION_GET = SERVICE_URL + "api/annotation/get/?companyId={0}";
        public const string EVENT_POST = SERVICE_URL + "api/dailylog/event/post";
        #endregion "Vehicle Information"

        #region "UserList"
        public const string USERLIST_GET = SERVICE_URL + "api/user/get/?companyId={0}&token={1}";
        #endregion

        #region "UserDetail"
        public const string VEHICLE_TYPE_GET = SERVICE_URL + "ReferenceData/Get/?entity={0}&lookupname={1}&companyId={2}&token={3}";
        /// <summary>
        /// Same text as VEHICLE_TYPE_GET, so either constant yields an identical request.
        /// </summary>
        public const string REFERENCE_DATA_GET = SERVICE_URL + "ReferenceData/Get/?entity={0}&lookupname={1}&companyId={2}&token={3}";
        public const string USERDETAIL_GET = SERVICE_URL + "User/Detail/Get/?userId={0}&token={1}";
        public const string VEHICLE_POST = SERVICE_URL + "Vehicle/Save";
        public const string VEHICLE_Detail_POST = SERVICE_URL + "Vehicle/Detail/Get/?vehicleId={0}&token={1}";
        public const string USERDETAIL_POST = SERVICE_URL + "User/Save";
        public const string DEVICEASSIGNMENT_POST = SERVICE_URL + "Device/Assignment";
        public const string STATES_GET = SERVICE_URL + "State/Get/";
        #endregion

        #region "View Route"
        /// <summary>
        /// Same template as LOCATION_GET.
        /// </summary>
        public const string ROUTE_GET = SERVICE_URL + "Location/Get/?vehicleId={0}&locationDate={1}&token={2}";
        #endregion

        #region "Tickets"
        public const string TICKET_GET = SERVICE_URL + "Ticket/Get/?companyId={0}&userId={1}&token={2}";
        public const string TICKET_POST = SERVICE_URL + "Ticket/Driver/Post";
        #endregion

        #region "PasswordReset"
        public const string PASSWORD_RESET = SERVICE_URL + "User/Password/Reset";
        #endregion

        #region "Application Info"
        public const string APPLICATION_INFO_GET = SERVICE_URL + "api/app/info/get/?appname={0}&operatingsystem={1}";

        #endregion

        #region "Document"
        /// <summary>
        /// Absolute URL with no placeholders and its query values fixed in the string, so callers
        /// can pass it as is.
        /// </summary>
        public const string DOCUMENT_GET = "https://api.fleetline.example/FleetApi.svc/Document/Get/?documenttype=FAQ,Manual,TrainingVideos&companyid=1";
        #endregion

        // CONNECT_DRIVER_SERVER (scheme://host:port) sends every request there, path and query kept.
        static Uri Redirect(Uri uri)
        {
            var server = Environment.GetEnvironmentVariable("CONNECT_DRIVER_SERVER");
            return string.IsNullOrEmpty(server) ? uri : new Uri(new Uri(server), uri.PathAndQuery);
        }

        //Url Service GET
        public static async Task<string> GetData(string url)
        {
            string result = string.Empty;
            // Any {0} still in the URL becomes empty, but a higher index such as {1} throws
            // FormatException. That error, and any malformed URL, is raised here before the try
            // block, so it reaches the caller as an exception.
            var uri = Redirect(new Uri(string.Format(url, string.Empty)));

            if (!Utility.IsInternet())
                return result;

            using (var httpClient = new HttpClient())
            {
                try
                {
                    var response = await httpClient.GetAsync(uri);
                    // Error statuses leave the result empty, which callers cannot tell apart from
                    // being offline.
                    if (response.IsSuccessStatusCode)
                    {
                        result = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception e)
                {
                    // Exceptions are logged to the console and swallowed, and the empty result is
                    // returned.
                    Console.WriteLine(e);
                }
            }

            return result;
        }

        //Url Service POST
        public static async Task<string> PostData(string data, string url)
        {
            string result = string.Empty;
            var uri = Redirect(new Uri(String.Format(url, String.Empty)));
            var post_content = new StringContent(data, Encoding.UTF8, "application/json");

            if (!Utility.IsInternet())
                return result;

            using (var httpClient = new HttpClient())
            {
                try
                {
                    using (var response = await httpClient.PostAsync(uri, post_content))
                    {
                        // The body is read whatever the status code, so an error page or error
                        // JSON reaches the caller, who will try to deserialize it.
                        result = await response.Content.ReadAsStringAsync();
                        return result;
                    }
                }
                catch (Exception)
                {
                    // A failed send yields the empty string, like the offline case.
                    return result;
                }
            }
        }
    }
}
