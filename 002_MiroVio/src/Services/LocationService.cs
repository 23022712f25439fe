/*
 * Sends a location payload by POST to the SendLocation endpoint and returns the server's reply,
 * typed as user data. Any exception during the call becomes a reply with state false and a fixed
 * message.
 */
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    class LocationService
    {
        public async Task<PostReturnJson<ReturnUserData>> GetLocation(LocationData data)
        {
            try
            {
                var response = await RestClient<LocationData, PostReturnJson<ReturnUserData>>.PostAsync(APIs.SendLocation, data);
                return response;
            }
            catch (Exception)
            {
                return new PostReturnJson<ReturnUserData> { state = false, message = "Error" };
            }

        }
    }
}
