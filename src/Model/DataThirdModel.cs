/*
 * Id and number of DataThird, dropping its AppletNumber.
 */
namespace webHookApi.Model
{
    public class DataThirdModel
    {
        public int Id { get; set; }
        public int Number { get; set; }
    }
}
