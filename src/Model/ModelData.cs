/*
 * Holds a sender address and a plain-text body, with no Id or time.
 */
namespace webHookApi.Model
{
    public class ModelData
    {
        public string FromAddress { get; set; }
        public string BodyPlain { get; set; }
    }
}
