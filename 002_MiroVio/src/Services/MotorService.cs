/*
 * Posts a motor premium request to MotorUrl and returns the parsed premium reply. Any exception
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
    public class MotorService
    {
        public async Task<PostReturnJson<MotorPremiumReturnJson>> Premium(MotorPremium jsonMotorPremium)
        {
            try
            {
                var result = await RestClient<MotorPremium, PostReturnJson<MotorPremiumReturnJson>>.PostAsync(APIs.MotorUrl, jsonMotorPremium);
                return result;
            }
            catch (Exception)
            {
                return new PostReturnJson<MotorPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
        
    }
}
