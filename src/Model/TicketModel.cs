/*
 * Represents a support ticket and wraps its two service calls: listing tickets for the current
 * company and user, and posting a new one. Both go through ServiceModel, with identity and token
 * read from Utility's static fields. A blank reply yields an empty list on fetch. On post, it
 * yields a ticket whose TicketId is Utility.SERVICE_ERROR and whose TicketNo holds the user-facing
 * error text.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;
namespace Connect.Driver.Model
{
    public class TicketModel
    {
        /// <summary>
        /// Seven status labels kept in a fixed order, so reordering changes the index at which each
        /// label sits.
        /// </summary>
        public static string[] Status { get; set; } = { "New",
                                                        "Assigned",
                                                        "In-Progress",
                                                        "Pending",
                                                        "Resolved",
                                                        "Re-Opened",
                                                        "Closed" };

        /// <summary>
        /// Six issue-type labels. This is a plain mutable static field, not a property, so any code
        /// can replace the array.
        /// </summary>
        public static string[] Type = { "Bluetooth Issue",
                                        "HOS Issue",
                                        "Location Issue",
                                        "Technical Issue",
                                        "Roadside Inspection Issue",
                                        "Training",
        };
        public int TicketId { get; set; }
        public int TicketTypeId { get; set; }
        public string TicketNo { get; set; }
        public string TicketDate { get; set; }
        public string Title { get; set; }
        public string Comment { get; set; }
        public string TicketStatus { get; set; }
        public int StatusId { get; set; }
        public string UnitNo { get; set; }
        public string AssignedTo { get; set; }
        public int VehicleId { get; set; }
        public string IssueType { get; set; }
        public int Rating { get; set; }
        public string UserFeedback { get; set; }
        public int CompanyId { get; set; }
        public int CreatedBy { get; set; }

        public static async Task<List<TicketModel>> TicketGet()
        {
            var Url = string.Format(ServiceModel.TICKET_GET, Utility._CompanyId, Utility._UserId, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<TicketModel>>(response);
            }
            else
            {
                return new List<TicketModel>();
            }
        }

        public static async Task<TicketModel> TicketPost(TicketModel data)
        {
            var Url = ServiceModel.TICKET_POST;
            // The whole model is serialized, including unset numeric fields, which are sent as 0.
            var strData = JsonConvert.SerializeObject(data);
            string response = await ServiceModel.PostData(strData, Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<TicketModel>(response);
            }
            else
            {
                // TicketNo carries the error text here, so callers must check TicketId against
                // Utility.SERVICE_ERROR before treating TicketNo as a ticket number.
                return new TicketModel
                {
                    TicketId = Utility.SERVICE_ERROR,
                    TicketNo = "Unable to process your request. Please check your internet connection. If problem still persist then contact Fleetline Support!"
                };
            }
        }
    }
}
