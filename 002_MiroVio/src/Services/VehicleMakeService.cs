/*
 * Loads the pick lists for vehicle makes, vehicle risks, vehicle products, currencies, and the
 * risks of one service cover, each from its own endpoint with one GET call. Nothing is cached, so
 * every call goes back to the server. No method catches, so failures reach the caller.
 */
using System;
using System.Collections.Generic;
using MiroVio.Plugin.RestClient;
using MiroVio.Models.Lovs;
using MiroVio.Models;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class VehicleMakeService
    {
        public async Task<IList<makelov>> GetMakeLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.VehicleMakeLovUrl);
            return result;
        }

        public async Task<IList<makelov>> GetMRisksLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.VehicleRisksLovUrl);
            return result;
        }

        public async Task<IList<makelov>> GetMProductsLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.VehicleProductsLovUrl);
            return result;
        }

        public async Task<IList<makelov>> GetCurrenciesLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.GetCurrencyUrl);
            return result;
        }

        public async Task<List<makelov>> GetServiceRisksLov(string coverCode)
        {
            // coverCode follows a slash. For example, "C1" gives ServiceRiskLovUrl/C1. This method
            // is typed as List rather than IList like the others.
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.ServiceRiskLovUrl + "/" + coverCode);
            return result;
        }

    }
}
