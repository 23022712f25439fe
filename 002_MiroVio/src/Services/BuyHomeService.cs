/*
 * Posts a home purchase premium request to the home buy endpoint and returns the server's reply.
 * Any exception becomes a reply with state false, message "Server Error" and null data, so callers
 * can branch on state alone.
 */
using System;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;
using MiroVio.Models.ProductModels;

namespace MiroVio.Services
{
    class BuyHomeService
    {
        public async Task<PostReturnJson<MotorPremiumReturnJson>> Premium(HomePremium jsonBuyHomePremium)
        {
            try
            {
                return await RestClient<HomePremium, PostReturnJson<MotorPremiumReturnJson>>.PostAsync(APIs.HomebuyUrl, jsonBuyHomePremium);
            }
            catch (Exception)
            {
                return new PostReturnJson<MotorPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
    }
}
