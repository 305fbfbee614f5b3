/*
 * Message view with the body named DataMessage and the date kept as text.
 */
namespace webHookApi.Model
{
    public class UserDataModel
    {
        public int Id { get; set; }
        public string FromAddress { get; set; }
        public string DataMessage { get; set; }
        public string Date { get; set; }
    }
}
