/*
 * Posts a travel purchase premium request to the travel buy endpoint and returns the typed server
 * reply. Any exception is turned into a reply with state false, message "Server Error" and null
 * data, so callers check state rather than catch.
 */
using System;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MiroVio.Models.ProductModels;

namespace MiroVio.Services
{
    class BuyTravelService
    {
        public async Task<PostReturnJson<TravelPremiumReturnJson>> Premium(TravelPremium jsonBuyTravelPremium)
        {
            try
            {
                return await RestClient<TravelPremium, PostReturnJson<TravelPremiumReturnJson>>.PostAsync(APIs.TravelbuyUrl, jsonBuyTravelPremium);
            }
            catch (Exception)
            {
                return new PostReturnJson<TravelPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
    }
}
