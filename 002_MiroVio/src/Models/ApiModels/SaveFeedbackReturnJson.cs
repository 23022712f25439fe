/*
 * SYS_ID with a STATUS string, the same shape as SaveClaimReturnJson.
 */
namespace MiroVio.Models.ApiModels
{
    public class SaveFeedbackReturnJson
    {
        public int SYS_ID { get; set; }
        public string STATUS { get; set; }
    }
}
