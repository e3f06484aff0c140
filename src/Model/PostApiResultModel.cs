/*
 * A plain data class for a save call's answer: an Id and a message.
 */
namespace Connect.Driver.Model
{
    public class PostApiResultModel
    {
        public int Id { get; set; }
        public string Message { get; set; }
    }
}
