using System;
using System.Threading.Tasks;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using MiroVio.Resources;

namespace MiroVio.Services
{
    public class SignupService
    {
        public async Task<PostUserReturnJson<ReturnUserData>> Register(USER_INFO jsonSignup)
        {
            try
            {
                var result = await RestClient<USER_INFO, PostUserReturnJson<ReturnUserData>>.PostAsync(APIs.SignupUrl, jsonSignup);
                return result;
            }
            catch (Exception e)
            {
                return new PostUserReturnJson<ReturnUserData> { state = false, message = e.Message, data = null };
            }

        }

        public async Task<PostUserReturnJson<ReturnUserData>> Update(USER_INFO jsonSignup, string token)
        {
            try
            {
                var result = await RestClient<USER_INFO, PostUserReturnJson<ReturnUserData>>.UpdateUserInfoAsync(APIs.UpdateUserUrl, jsonSignup, token);
                return result;
            }
            catch (Exception)
            {
                return new PostUserReturnJson<ReturnUserData> { succeeded = false };
            }

        }
    }
}
