/*
 * Posts a PAPremium request to PaUrl and returns the premium reply, typed with the motor premium
 * reply shape. Any exception becomes a reply with state false, a fixed server-error message and no
 * data.
 */
using MiroVio.Models.ProductModels;
using MiroVio.Plugin.RestClient;
using System;
using MiroVio.Models.ApiModels;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class PaQuoteService
    {
        public async Task<PostReturnJson<MotorPremiumReturnJson>> Premium(PAPremium jsonPaPremium)
        {
            try
            {
                var result = await RestClient<PAPremium, PostReturnJson<MotorPremiumReturnJson>>.PostAsync(APIs.PaUrl, jsonPaPremium);
                return result;
            }
            catch (Exception)
            {
                return new PostReturnJson<MotorPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
        
    }
}
