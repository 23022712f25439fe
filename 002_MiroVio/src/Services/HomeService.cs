/*
 * Requests a home premium quote and loads the home cover list entries. Premium posts to the home
 * quote endpoint and maps any exception to a state-false "Server Error" reply with null data;
 * GetHomeLov has no try/catch, so its failures propagate.
 */
using System;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;
using MiroVio.Models.Lovs;
using MiroVio.Models.ProductModels;

namespace MiroVio.Services
{
    public class HomeService
    {
        public async Task<PostReturnJson<MotorPremiumReturnJson>> Premium(HomePremium jsonHomePremium)
        {
            try
            {
                // The reply is read into the same result type the motor premium service uses.
                return await RestClient<HomePremium, PostReturnJson<MotorPremiumReturnJson>>.PostAsync(APIs.HomeUrl, jsonHomePremium);
            }
            catch (Exception)
            {
                return new PostReturnJson<MotorPremiumReturnJson> { state = false, message = "Server Error", data = null };
            }
        }

        public async Task<System.Collections.Generic.IList<makelov>> GetHomeLov()
        {
            var lovs = await RestClient<int, makelov>.GetListAsync(APIs.HomeCoverLov);         
            return lovs;
            
        }
    }
}
