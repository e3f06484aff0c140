/*
 * Packs the given vehicle fields into a VehicleModel, adds the company and creator from Utility
 * state, serializes it to JSON, posts it to a fixed save endpoint and returns the parsed reply.
 */
using Connect.Driver.Model;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Connect.Driver.ViewModel
{
    public class VehicleTypeViewModel
    {
        public static async Task<PostApiResultModel> vehicleDetails(string VIN, string unitno, string plateno, string make, string model, int vehicleYear, int equipmentTypeId, int statusid, int vehicleId, 
                                                                string DiagnosticPort, int groupId, string tireSize)
        {
            // Every argument goes into the model unchanged, including vehicleId as Id. Nothing is
            // checked before sending.
            VehicleModel vehicleModel = new VehicleModel
            {
                CompanyId = Utility._CompanyId,
                CreatedBy = Utility._UserId,
                EquipmentTypeId = equipmentTypeId,
                Id = vehicleId,
                Make = make,
                Model = model,
                PlateNo = plateno,
                StatusId = statusid,
                UnitNo = unitno,
                VIN = VIN,
                VehicleYear = vehicleYear,
                DiagnosticPort = DiagnosticPort , 
                GroupId = groupId,
                TireSize = tireSize               
            };

            var json = JsonConvert.SerializeObject(vehicleModel);
            string url = "https://eldadmin.quarinor.example/ZalnoviaApi.svc/Vehicle/Save";
            var result = await ServiceModel.PostData(json, url);
            // Throws if the reply is not valid JSON for PostApiResultModel.
            return JsonConvert.DeserializeObject<PostApiResultModel>(result);

        }
    }
}
