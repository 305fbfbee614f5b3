/*
 * Stored row in dataSeconds holding an applet number, a text and a number.
 */
namespace webHookApi.Model
{
    public class DataSecond
    {
        public int Id { get; set; }
        public int AppletNumber { get; set; }
        public string Text { get; set; }
        public int Number { get; set; }
    }
}
