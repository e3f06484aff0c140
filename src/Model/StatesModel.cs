/*
 * Holds one state or province entry and fetches the full list from the states endpoint, returning
 * an empty list when the reply is blank.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Connect.Driver.Model
{
    public class StatesModel
    {
        public int CountryId { get; set; }
        public string ShortStateName { get; set; }
        public int StateId { get; set; }
        public string StateName { get; set; }

        public static async Task<List<StatesModel>> StateList()
        {
            // This template has no placeholders and no token, so it is sent unformatted.
            var Url = ServiceModel.STATES_GET;
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<StatesModel>>(response);
            }
            else
            {
                return new List<StatesModel>();
            }
        }
    }
}
