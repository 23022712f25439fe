/*
 * Fetches renewal premium data for a registration number with one GET call and returns it. The
 * number is appended to RenewPolicyUrl with no separator, and any exception becomes a reply with
 * state false.
 */
using MiroVio.Models;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class RenewService
    {
        public async Task<RenewResponse<RenewMotorPremium>> Post(string regNumber)
        {
            try
            {
                return await RestClient<string, RenewResponse<RenewMotorPremium>>.GetSingleAsync(APIs.RenewPolicyUrl + regNumber);
            }
            catch (Exception)
            {
                return new RenewResponse<RenewMotorPremium> { state = false };
            }
        }
    }
}
