/*
 * Stored row in datafourts holding an applet number and a number, no text.
 */
namespace webHookApi.Model
{
    public class Datafourt
    {
        public int Id { get; set; }
        public int AppletNumber { get; set; }
        public int Number { get; set; }
    }
}
