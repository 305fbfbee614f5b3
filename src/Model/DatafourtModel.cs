/*
 * Id and number of Datafourt, leaving out its AppletNumber.
 */
namespace webHookApi.Model
{
    public class DatafourtModel
    {
        public int Id { get; set; }
        public int Number { get; set; }
    }
}
