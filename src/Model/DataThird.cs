/*
 * Stored row in dataThirds with an applet number and a number, no text.
 */
namespace webHookApi.Model
{
    public class DataThird
    {
        public int Id { get; set; }
        public int AppletNumber { get; set; }
        public int Number { get; set; }
    }
}
