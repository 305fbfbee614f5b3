/*
 * Stored log entry; the property name gives the JSON key messsage.
 */
namespace webHookApi.Model
{
    public class Log
    {
        public int Id { get; set; }
        public string Messsage { get; set; }
    }
}
