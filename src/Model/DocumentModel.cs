/*
 * Describes one document and loads the document list from DOCUMENT_GET, a URL used as it stands
 * with no format arguments. The JSON is deserialized with Json.NET, and a null or empty response
 * gives an empty list.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Connect.Driver.Model
{
    public class DocumentModel
    {
        public string DocumentName { get; set; }
        public string DocumentType { get; set; }
        public string DocumentPath { get; set; }
        public string DocumentContentType { get; set; }
        public string DocumentIcon { get; set; }

        public static async Task<List<DocumentModel>> DocumentGet()
        {
            string response = await ServiceModel.GetData(ServiceModel.DOCUMENT_GET);

            if (!string.IsNullOrEmpty(response))
            {
                return JsonConvert.DeserializeObject<List<DocumentModel>>(response);
            }
            return new List<DocumentModel>();
        }
    }
}
