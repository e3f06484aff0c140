/*
 * Holds vehicle group and Id/Name lookup entries, and loads lookup entries from the reference-data
 * service by entity and lookup name.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class VehicleGroupModel
    {
        public int GroupId { get; set; }
        public string GroupName { get; set; }
    }

    public class VehicleTypeModel
    {
        public int Id { get; set; }
        public string Name { get; set; }        
    
        /// <summary>
        /// Puts entity and lookUpName into the query string as given, together with Utility's
        /// company id and token. An empty reply gives an empty list.
        /// </summary>
        public static async Task<List<VehicleTypeModel>> listOfVehicleType(string entity, string lookUpName)
        {
            string result = await ServiceModel.GetData(string.Format("https://eldadmin.quarinor.example/ZalnoviaApi.svc/ReferenceData/Get/?entity={0}&lookupname={1}&companyId={2}&token={3}", entity, lookUpName, Utility._CompanyId, Utility._TOKEN));

            if (!string.IsNullOrEmpty(result))
            {
                return JsonConvert.DeserializeObject<List<VehicleTypeModel>>(result);
            }

            return new List<VehicleTypeModel>();
        }
    }
}
