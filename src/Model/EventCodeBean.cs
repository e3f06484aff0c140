/*
 * A plain data class pairing an event's type and code with its name and description.
 */
namespace Connect.Driver.Model
{
    public class EventCodeBean
    {
        public int id { get; set; }
        public string name { get; set; }
        public int eventType { get; set; }
        public int eventCode { get; set; }
        public string eventCodeDescription { get; set; }
    }
}
