/*
 * Posts a travel premium request to TravelUrl and returns the parsed premium reply. Any exception
 * becomes a reply with state false, a fixed server-error message and no data, so callers should
 * check state before reading data.
 */
using MiroVio.Models.ProductModels;
using MiroVio.Plugin.RestClient;
using System;
using MiroVio.Models.ApiModels;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class TravelService
    {
        public async Task<PostReturnJson<TravelPremiumReturnJson>> Premium(TravelPremium jsonTravelPremium)
        {
            try
            {
                var result = await RestClient<TravelPremium, PostReturnJson<TravelPremiumReturnJson>>.PostAsync(APIs.TravelUrl, jsonTravelPremium);
                return result;
            }
            catch (Exception)
            {
                return new PostReturnJson<TravelPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
        
    }
}
