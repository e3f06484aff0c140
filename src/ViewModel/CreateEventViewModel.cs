/*
 * Builds a new event record from a template event, the user's inputs and a chosen event code,
 * serializes it to JSON, posts it to a fixed endpoint and returns the parsed reply. Company and
 * creator identity come from shared Utility state, not from the arguments.
 */
using Connect.Driver.Model;
using Xamarin.Essentials;

using System.Threading.Tasks;
using Newtonsoft.Json;

namespace Connect.Driver.ViewModel
{
    public class CreateEventViewModel
    {
        public static async Task<PostApiResultModel> EventCreate(EventModel eventbean, string comment, int driverUserid, double EngineHours, string Location, double OdometerReading, string Shippingno, string Trailerno, string eventdatetime, EventCodeBean selectedItems, int VehiclePickerId)
        {
            // A fresh model is filled in field by field. Any template field not copied here keeps
            // its default; only MotorCarrier, Id and Manufacturer come from eventbean.
            EventModel eventmodel = new EventModel();
            eventmodel.MotorCarrier = eventbean.MotorCarrier;
            eventmodel.CreatedBy = Utility._UserId;
            eventmodel.CompanyId = Utility._CompanyId;
            eventmodel.Comment = comment;
            eventmodel.DriverId = driverUserid;
            eventmodel.EngineHours = EngineHours;
            // selectedItems supplies the event code, its description and the event type, so it
            // must not be null.
            eventmodel.EventCode = selectedItems.eventCode;
            eventmodel.EventCodeDescription = selectedItems.eventCodeDescription;
            eventmodel.EventDateTime = eventdatetime;
            eventmodel.EventType = selectedItems.eventType;
            eventmodel.Id = eventbean.Id;
            eventmodel.LocationDescription = Location;
            eventmodel.Manufacturer = eventbean.Manufacturer;
            eventmodel.OdometerReading = OdometerReading;
            // Every event posted through this method gets Origin 2 and Status 1, whatever the
            // inputs.
            eventmodel.Origin = 2;
            eventmodel.ShippingNo = Shippingno;
            eventmodel.Status = 1;
            eventmodel.TrailerNo = Trailerno;
            eventmodel.VehicleId = VehiclePickerId;



            var json = JsonConvert.SerializeObject(eventmodel);
            string url = "https://eldadmin.quarinor.example/ZalnoviaApi.svc/api/dailylog/event/post";
            var result = await ServiceModel.PostData(json, url);
            // Throws if the reply is not valid JSON for PostApiResultModel.
            return JsonConvert.DeserializeObject<PostApiResultModel>(result);
        }
    }
}
