/*
 * Id and text only, leaving out DataFirstApp's AppletNumber.
 */
namespace webHookApi.Model
{
    public class DataFirstAppModel
    {
        public int Id { get; set; }
        public string Text { get; set; }
    }
}
