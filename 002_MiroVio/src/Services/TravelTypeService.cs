/*
 * Supplies the travel type list, the destination type list, and the travel types tied to one
 * destination code, each through one GET call returned unchanged. No method catches, so failures
 * reach the caller. Instance builds a new object on every read, and the class has no fields.
 */
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System;
using System.Collections.Generic;
using MiroVio.Models.Lovs;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    class TravelTypeService
    {
        public static TravelTypeService Instance => new TravelTypeService();

        public async Task<IList<makelov>> GetTravelTypeLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.GetTravelType);
            return result;
        }
        public async Task<IList<makelov>> GetDestinationTypeLov()
        {
            var result = await RestClient<int, makelov>
                .GetListAsync(APIs.GetDestinationType);
            return result;
        }

        public async Task<Response<makelov>> GetDestTravelTypes(string code)
        {
            // The code follows a slash. For example, "D7" gives GetDestinationTravelType/D7.
            var result = await RestClient<string, Response<makelov>>
                .GetSingleAsync(APIs.GetDestinationTravelType + "/" + code);
            return result;
        }
    }
}
