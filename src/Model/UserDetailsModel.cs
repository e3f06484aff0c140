/*
 * Describes one user account in full, including license, time zone, password, and edit and
 * exemption flags, and loads it by user id with the session token.
 */
using Newtonsoft.Json;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class UserDetailsModel
    {
        public int AccountType { get; set; }
        public int CompanyId { get; set; }
        public int CreatedBy { get; set; }
        public int DlIssueState { get; set; }
        public string EmailId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string LicenseNo { get; set; }
        public string MobileNo { get; set; }
        public string Password { get; set; }
        public int StatusId { get; set; }
        public string TimeZoneId { get; set; }
        public int UserId { get; set; }
        public string UserName { get; set; }
        public string UserType { get; set; }
        public string SpecialCategory { get; set; }

        public bool DEditFg { get; set; }
        public bool CompanyDEditFg { get; set; }
        public bool ExemptELDUseFg { get; set; }
        public string ExemptionRemarks { get; set; }

        public static async Task<UserDetailsModel> UserDetailGet(int UserId)
        {
            var Url = string.Format(ServiceModel.USERDETAIL_GET, UserId, Utility._TOKEN);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<UserDetailsModel>(response);
            }
            else
            {
                // A blank reply yields a default instance, with every number 0, every flag false
                // and every string null. Callers cannot tell a failed load from a real record by
                // null; UserId stays 0 in this case.
                return new UserDetailsModel();
            }
        }
    }
}
