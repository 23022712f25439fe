/*
 * Token result: an access_token, a state flag and a LoginStateEx code in exception.
 */
using MiroVio.Models.Enums;

namespace MiroVio.Models.ApiModels
{
    public class ReturnTokenData
    {
        public string access_token { set; get; }
        public bool state { set; get; }
        public LoginStateEx exception { set; get; }
    }
}
