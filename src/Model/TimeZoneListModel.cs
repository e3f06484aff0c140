/*
 * Pairs a time zone identifier with its name and holds data only.
 */
using Newtonsoft.Json;

namespace Connect.Driver.Model
{
    public class TimeZoneListModel
    {
        public string TimeZoneId { get; set; }
        public string TimeZoneName { get; set; }
    }
}
