/*
 * Describes a vehicle as parsed from the remote service and fetches vehicle data from it. Each
 * fetch builds a query URL from an id or Utility._CompanyId plus Utility._TOKEN, awaits
 * ServiceModel.GetData and parses the JSON with Json.NET. The session fields must therefore be
 * loaded before any fetch.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class VehicleModel
    {
        public int Id { get; set; }
        public string IMacAddressd { get; set; }
        public string PlateNo { get; set; }
        public string SerialNo { get; set; }
        public int StatusId { get; set; }
        public string UnitNo { get; set; }

        public string Name { get; set; }
        /// <summary>
        /// Read-only join of unit and plate: UnitNo T12 and PlateNo AB123 give T12(AB123), and a
        /// null part becomes empty text.
        /// </summary>
        public string UnitPlateNo { get { return UnitNo + "(" + PlateNo + ")"; } }

        public int DeviceId { get; set; }
        public string VIN { get; set; }
        public int VehicleYear { get; set; }
        public int EquipmentTypeId { get; set; }
        public string Make { get; set; }
        public string Model { get; set; }
        public int CompanyId { get; set; }
        public int CreatedBy { get; set; }
        public string MacAddress { get; set; }
        public string NetworkType { get; set; }
        public int DeviceStatusId { get; set; }
        public string DiagnosticPort { get; set; }
        public int MdtAssignmentId { get; set; }
        public int MdtSerialId { get; set; }
        public int GroupId { get; set; }
        public string TireSize { get; set; }

        /// <summary>
        /// An empty or null reply gives an empty list rather than null. Malformed JSON makes
        /// DeserializeObject throw, and the exception is not caught here.
        /// </summary>
        public static async Task<List<VehicleModel>> VehicleList()
        {
            string result = await ServiceModel.GetData(string.Format("https://eldadmin.quarinor.example/ZalnoviaApi.svc/api/vehicle/get/?companyId={0}&token={1}", Utility._CompanyId, Utility._TOKEN));

            if (!string.IsNullOrEmpty(result))
            {
                return JsonConvert.DeserializeObject<List<VehicleModel>>(result);
            }

            return new List<VehicleModel>();
        }

        /// <summary>
        /// Sends only the vehicle id and the token. An empty reply returns a new VehicleModel with
        /// default values, so its Id is 0.
        /// </summary>
        public static async Task<VehicleModel> VehicleDetail(int id)
        {

            string result = await ServiceModel.GetData(string.Format("https://eldadmin.quarinor.example/ZalnoviaApi.svc/Vehicle/Detail/Get/?vehicleId={0}&token={1}", id, Utility._TOKEN));

            if (!string.IsNullOrEmpty(result))
            {
                return JsonConvert.DeserializeObject<VehicleModel>(result);
            }

            return new VehicleModel();
        }

        /// <summary>
        /// Follows the same pattern for vehicle groups, returning an empty list when the reply is
        /// empty.
        /// </summary>
        public static async Task<List<VehicleGroupModel>> VehicleGroupGet()
        {
            string result = await ServiceModel.GetData(string.Format("https://eldadmin.quarinor.example/ZalnoviaApi.svc/api/vehicle/group/get/?companyId={0}&token={1}", Utility._CompanyId, Utility._TOKEN));

            if (!string.IsNullOrEmpty(result))
            {
                return JsonConvert.DeserializeObject<List<VehicleGroupModel>>(result);
            }

            return new List<VehicleGroupModel>();
        }
    }
}
