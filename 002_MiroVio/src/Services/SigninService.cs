/*
 * Carries the sign-in calls: posting credentials, getting a token, reading user info, requesting
 * and verifying a two-factor code, changing a password, and requesting a password reset by email.
 * Methods that take a token get it from the caller, since the service stores none. Every method
 * catches exceptions, but failure comes back in different forms: a false state, a null, or a
 * message string.
 */
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class SigninService
    {
        public async Task<ReturnTokenData> Signin(SignInData jsonSignin)
        {
            try
            {
                var response = await RestClient<SignInData, ReturnTokenData>.PostAsync(APIs.SigninUrl, jsonSignin);
                return response;
            }
            catch (Exception)
            {
                return new ReturnTokenData { state = false };
            }

        }

        public async Task<ReturnTokenData> GetToken(SignInData jsonSignin)
        {
            try
            {
                var response = await RestClient<SignInData, ReturnTokenData>.GetTokenAsync(APIs.TokenUrl, jsonSignin);
                return response;
            }
            catch (Exception)
            {
                // The failure reply sets state to false and also fills access_token, so callers
                // should test state rather than the token.
                return new ReturnTokenData { state = false, access_token= "" };
            }

        }

        public async Task<ReturnUserData> LogIn(SignInData jsonLogin, string token)
        {
            try
            {
                var response = await RestClient<SignInData, ReturnUserData>.GetUserInfoAsync(APIs.UserInfoUrl, jsonLogin, token);
                return response;
            }
            catch (Exception)
            {
                // This method returns null instead of a reply object on failure, so callers must
                // null-check before reading user data.
                return null;
            }
        }

        public async Task<string> TwoFactor(SignInData data, string token)
        {
            try
            {
                var response = await RestClient<SignInData, string>.GetTwoFactorCode(APIs.TwoFactorUrl, data, token);
                return response;
            }
            catch (Exception)
            {
                // On failure a fixed message is returned in place of a code. Both are plain
                // strings, so callers cannot tell them apart by type.
                return "Error getting two factor code";
            }

        }

        public async Task<PostVerifyReturnJson<SignInData>> Verify(SignInData data, string token)
        {
            try
            {
                var response = await RestClient<SignInData, PostVerifyReturnJson<SignInData>>.VerifyAsync(APIs.VerifyUrl, data, token);
                return response;
            }
            catch (Exception)
            {
                return new PostVerifyReturnJson<SignInData> { state = false };
            }
        }

        public async Task<PassResetResponse> ResetPassword(string email)
        {
            try
            {
                var response = await RestClient<string, PassResetResponse>.GetSingleAsync(APIs.ResetPassewordUrl + "?email=" + Uri.EscapeDataString(email));
                return response;
            }
            catch (Exception)
            {
                return new PassResetResponse { state = false };
            }
        }

        public async Task<ChangePassReturn> ChangePassword(ChangePassJson json, string token)
        {
            try
            {
                var response = await RestClient<ChangePassJson, ChangePassReturn>.ChangePassword(APIs.ChangePassewordUrl, json, token);
                return response;
            }
            catch (Exception)
            {
                return new ChangePassReturn { state = false };
            }
        }

    }
}
