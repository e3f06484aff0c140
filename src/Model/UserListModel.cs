/*
 * Supplies the user list for the current company and a password reset call, plus a fixed list of
 * account types. UserListGet reads company and token from Utility and returns an empty list on a
 * blank reply. ResetPassword posts the target user, the new password and the acting user's id. On
 * a blank reply it returns a StatusMessageModel whose Id is Utility.SERVICE_ERROR.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class AccountTypeModel
    {
        public int Id { get; set; }
        public string Type { get; set; }

        /// <summary>
        /// Builds a new two-entry list on each call, so callers may change it freely. The ids are 0
        /// and 3, not consecutive, so they cannot serve as list indexes.
        /// </summary>
        public static List<AccountTypeModel> AccountTypeGet()
        {
            var retData = new List<AccountTypeModel>
            {
                new AccountTypeModel
                {
                    Id = 0,
                    Type = "Driver"
                },
                new AccountTypeModel
                {
                    Id = 3,
                    Type = "User"
                }
            };
            return retData;
        }
    }

    public class UserListModel
    {
        public string EmailId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string MobileNo { get; set; }
        public int StatusId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string FullName { get; set; }
        public int Index { get; set; }

        public static async Task<List<UserListModel>> UserListGet()
        {
            string Url = string.Format(ServiceModel.USERLIST_GET, Utility._CompanyId, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<UserListModel>>(response);
            }
            else
            {
                return new List<UserListModel>();
            }
        }

        public static async Task<StatusMessageModel> ResetPassword(int userId, string password)
        {
            var Url = ServiceModel.PASSWORD_RESET;
            // An anonymous object fixes the JSON field names to UserId, Password and CreatedBy,
            // and CreatedBy takes the id held in Utility._UserId.
            var strData = JsonConvert.SerializeObject(new
            {
                UserId = userId,
                Password = password,
                CreatedBy = Utility._UserId
            });
            string response = await ServiceModel.PostData(strData, Url);

            if (!string.IsNullOrEmpty(response))
            {
                // PostData returns error bodies too, so an error reply is deserialized here as if
                // it were a status message.
                return JsonConvert.DeserializeObject<StatusMessageModel>(response);
            }
            else
            {
                return new StatusMessageModel
                {
                    Id = Utility.SERVICE_ERROR,
                    Message = "Unable to process your request. Please check your internet connection. If problem still persist then contact Fleetline Support!"
                };
            }
        }
    }
}
