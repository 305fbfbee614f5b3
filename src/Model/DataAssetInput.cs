/*
 * Text-and-number shape with no Id, unlike the stored Assest row.
 */
namespace webHookApi.Model
{
    public class DataAssetInput
    {
        public string Text { get; set; }
        public int Number { get; set; }
    }
}
