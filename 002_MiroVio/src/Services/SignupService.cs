/*
 * Registers a new user by POST and updates an existing user with a token the caller supplies. Both
 * methods catch exceptions. Register signals failure through state and the exception message,
 * while Update sets only succeeded to false, so callers must read a different field for each.
 */
using System;
using System.Threading.Tasks;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;

namespace MiroVio.Services
{
    public class SignupService
    {
        public async Task<PostUserReturnJson<ReturnUserData>> Register(ReturnUserData jsonSignup)
        {
            try
            {
                var result = await RestClient<ReturnUserData, PostUserReturnJson<ReturnUserData>>.PostAsync(APIs.SignupUrl, jsonSignup);
                return result;
            }
            catch (Exception e)
            {
                return new PostUserReturnJson<ReturnUserData> { state = false, message = e.Message, data = null };
            }

        }

        public async Task<PostUserReturnJson<ReturnUserData>> Update(ReturnUserData jsonSignup, string token)
        {
            try
            {
                // The update goes through a RestClient call that carries the token, not the plain
                // PostAsync that Register uses.
                var result = await RestClient<ReturnUserData, PostUserReturnJson<ReturnUserData>>.UpdateUserInfoAsync(APIs.UpdateUserUrl, jsonSignup, token);
                return result;
            }
            catch (Exception)
            {
                return new PostUserReturnJson<ReturnUserData> { succeeded = false };
            }

        }
    }
}
