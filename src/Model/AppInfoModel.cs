/*
 * Asks the service for the published version of this app, keyed by the app's name and the device
 * platform from Xamarin.Essentials. An empty answer gives an AppInfoModel with VersionCode 0 and
 * VersionDate null.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace Connect.Driver.Model
{
    public class AppInfoModel
    {
        public int VersionCode { get; set; }
        public string VersionDate { get; set; }

        public static async Task<AppInfoModel> ApplicationInfoGet()
        {
            var Url = string.Format(ServiceModel.APPLICATION_INFO_GET, AppInfo.Name, DeviceInfo.Platform);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<AppInfoModel>(response);
            }
            return new AppInfoModel();
        }
    }
}
