/*
 * Logs in by calling USER_LOGIN with the company code, user name and password. Each value goes
 * through Uri.EscapeDataString so that characters such as & or spaces survive the query string.
 * The JSON answer fills the session fields: token, company, user, time zone and contact details.
 * An empty response instead gives a model whose only set value is StatusId =
 * Utility.SERVICE_ERROR.
 */
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class LoginModel
    {
        public int StatusId { get; set; }
        public string CompanyName { get; set; }
        public int CompanyId { get; set; }
        public string Token { get; set; }
        public string RechargeLink { get; set; }
        public string ReferralLink { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string ReferralCode { get; set; }
        public int UserId { get; set; }
        public string TimeZoneId { get; set; }
        public bool DEditFg { get; set; }
        public string MobileNo { get; set; }
        public string Email { get; set; }

        public static async Task<LoginModel> Login(string companyCode, string userName, string password)
        {
            var Url = string.Format(ServiceModel.USER_LOGIN, Uri.EscapeDataString(companyCode), Uri.EscapeDataString(userName), Uri.EscapeDataString(password));
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<LoginModel>(response);
            }
            else
            {
                return new LoginModel { StatusId = Utility.SERVICE_ERROR };
            }
        }
    }
}
