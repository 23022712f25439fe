/*
 * Posts a motor purchase premium request to the motor buy endpoint and returns the server's reply.
 * Any exception is turned into a reply with state false, message "Server Error" and null data, so
 * callers check state rather than catch.
 */
using System;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;
using Newtonsoft.Json;
using MiroVio.Models.ProductModels;

namespace MiroVio.Services
{
    class BuyMotorService
    {
        public async Task<PostReturnJson<MotorPremiumReturnJson>> Premium(MotorPremium jsonMotorPremium)
        {
            try
            {
                return await RestClient<MotorPremium, PostReturnJson<MotorPremiumReturnJson>>.PostAsync(APIs.MotorbuyUrl, jsonMotorPremium);
            }
            catch (Exception)
            {
                return new PostReturnJson<MotorPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }
    }
}
