/*
 * Fetches the company's annotation texts by filling ANNOTATION_GET with Utility._CompanyId. The
 * JSON answer becomes a list of Value strings, and a null or empty response gives an empty list
 * rather than null.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class AnnotationModel
    {
        public string Value { get; set; }

        public static async Task<List<AnnotationModel>> AnnotationList()
        {
            var Url = string.Format(ServiceModel.ANNOTATION_GET, Utility._CompanyId);
            string response = await ServiceModel.GetData(Url);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<AnnotationModel>>(response);
            }
            return new List<AnnotationModel>();
        }
    }
}
