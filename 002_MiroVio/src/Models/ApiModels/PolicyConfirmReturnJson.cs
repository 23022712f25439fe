/*
 * State and message, plus PH_POL_NO as a policy number string.
 */
namespace MiroVio.Models.ApiModels
{
    public class PolicyConfirmReturnJson
    {
        public bool state { get; set; }
        public string message { get; set; }
        public string PH_POL_NO { get; set; }
    }
}
