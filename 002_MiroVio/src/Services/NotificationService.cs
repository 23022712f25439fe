/*
 * Fetches a notification by id and registers a device with the server, each through one REST call
 * whose result is returned unchanged. Neither method catches, so network or parse exceptions reach
 * the caller, and each read of Instance builds a new object.
 */
using System;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class NotificationService
    {
        public static NotificationService Instance => new NotificationService();

        public async Task<NotificationResponse> GetNotification(string id)
        {
            var result = await RestClient<int, NotificationResponse>.GetSingleAsync($"{APIs.GetNotification}/{id}");
            

            return result;
        }

        public async Task<AppDeviceResponse> RegisterDevice(AppDevice device)
        {
            var result = await RestClient<AppDevice, AppDeviceResponse>.PostAsync(APIs.RegisterDevice, device);

            return result;
        }
    }

   
}
