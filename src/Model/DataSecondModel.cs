/*
 * Id, text and number of DataSecond, without its AppletNumber.
 */
namespace webHookApi.Model
{
    public class DataSecondModel
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public int Number { get; set; }
    }
}
