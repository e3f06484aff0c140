/*
 * Carries a numeric status, a message and optional extra text from services.
 */
namespace Connect.Driver.Model
{
    public class StatusMessageModel
    {
        public int Id { get; set; }
        public string Message { get; set; }
        public string ExtraData { get; set; }
    }
}
