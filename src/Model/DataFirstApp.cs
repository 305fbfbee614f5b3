/*
 * Stored row in dataFirstApps pairing an applet number with text.
 */
namespace webHookApi.Model
{
    public class DataFirstApp
    {
        public int Id { get; set; }
        public int AppletNumber { get; set; }
        public string Text { get; set; }
    }
}
