/*
 * Reads claims for one client or for all clients, and posts new claims. The two static readers
 * have no try/catch, so request failures propagate. save_claim instead converts any exception into
 * a reply with state false and a not-saved message.
 */
using System;
using MiroVio.Models.ApiModels;
using System.Threading.Tasks;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using Plugin.Settings;
using Plugin.Settings.Abstractions;

namespace MiroVio.Services
{
    public class ClaimsService
    {
        public static async Task<System.Collections.Generic.IEnumerable<CLAIMS>> GetClaims(int clientId)
        {

            var claims =
              await RestClient<int, CLAIMS>.GetListAsync($"{APIs.CustomerClaimsUrl}/{clientId}");
            return claims;
        }

        public static async Task<System.Collections.Generic.IEnumerable<CLAIMS>> GetAllClaims()
        {
            var claims =
              await RestClient<int, CLAIMS>.GetListAsync(APIs.GetAllClaimsUrl);
            return claims;
        }

        public async Task<ClaimsPostReturnJson<SaveClaimReturnJson>> save_claim(CLAIMS claim)
        {
            try
            {
                return await RestClient<CLAIMS, ClaimsPostReturnJson<SaveClaimReturnJson>>.PostAsync(APIs.SaveClaimsUrl, claim);
            }
            catch (Exception)
            {
                // Only state and message are set; the reply's other members keep their defaults.
                return new ClaimsPostReturnJson<SaveClaimReturnJson> { state = false, message = "Server Error. Data not saved" };
            }
        }

    }
}
