/*
 * Stored row of a text and a number, keyed by Id, in WebHookDB's assests set.
 */
namespace webHookApi.Model
{
    public class Assest
    {
        public int Id { get; set; }
        public string Text { get; set; }
        public int Number { get; set; }
    }
}
