/*
 * Wraps HTTP calls in generic helpers that serialize a request object to JSON with Newtonsoft,
 * send it, and deserialize the reply into the caller's chosen type. INPUT_TYPE and OUTPUT_TYPE fix
 * the body and result types of the generic methods, while the account methods use concrete models
 * and add a bearer token header. The HttpClient-based methods each create their own client and
 * share no state, and the token call goes through Flurl instead. Failure handling differs by
 * method: some rethrow, one returns default, the token call maps HTTP errors to a flag, and the
 * rest let exceptions propagate.
 */
using Flurl;
using Flurl.Http;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Enums;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace MiroVio.Plugin.RestClient
{
    /// <summary>
    /// Generic over the request and result types. Most members are static and use only their
    /// parameters, but PutAsync and DeleteAsync are instance methods, so a caller needs an instance
    /// to use them.
    /// </summary>
    public class RestClient<INPUT_TYPE, OUTPUT_TYPE>
    {
        public static async Task<List<OUTPUT_TYPE>> GetListAsync(string url)
        {
            try
            {
                HttpClient client = new HttpClient();
                // GetStringAsync throws on a non-success status, so only a body from a successful
                // response reaches the deserializer.
                var json = await client.GetStringAsync(url);
                var _datarow = JsonConvert.DeserializeObject<List<OUTPUT_TYPE>>(json);
                return _datarow;
            }
            catch (Exception ex)
            {
                // Logs the exception and then rethrows it with its original stack trace, so
                // failures still reach the caller, unlike in GetSingleAsync.
                Console.WriteLine(ex);
                throw;
            }
        }

        public static async Task<OUTPUT_TYPE> GetSingleAsync(string url)
        {
            try
            {
                HttpClient client = new HttpClient();
                var json = await client.GetStringAsync(url);
                var _datarow = JsonConvert.DeserializeObject<OUTPUT_TYPE>(json);
                return _datarow;
            }
            catch (Exception)
            {
                // Any failure, whether from the network, a bad status or bad JSON, yields
                // default(OUTPUT_TYPE). That is null for reference types, so the caller gets null
                // instead of an exception.
                return default(OUTPUT_TYPE);
            }
        }

    public static async Task<OUTPUT_TYPE> PostAsync(string url,INPUT_TYPE t){
            try
            {
                var client = new HttpClient();
                var postdata = new StringContent(JsonConvert.SerializeObject(t));
                postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = await client.PostAsync(url, postdata);
                // The response status is not inspected, so an error reply's body is deserialized
                // the same way. A body that doesn't fit OUTPUT_TYPE throws, and the exception is
                // rethrown below.
                var returndata = JsonConvert.DeserializeObject<OUTPUT_TYPE>(await response.Content.ReadAsStringAsync());


                return returndata;
            }
            catch (Exception ex)
            {

                throw;
            }


}

        public static async Task<ReturnTokenData> GetTokenAsync(Url url, SignInData data)
        {
            try
            {
                // Sends the credentials as form fields, not JSON. ReceiveJson throws
                // FlurlHttpException on a non-success status, which lands in the catch below.
                var _datarow = await url.PostUrlEncodedAsync(new { username = data.userName, password = data.password, grant_type = data.grant_type })
                                                                            .ReceiveJson<ReturnTokenData>();
                // Returns a new object carrying only access_token, with state set to true; every
                // other field of the server reply is dropped.
                return new ReturnTokenData { state = true, access_token = _datarow.access_token };
            }
            catch (Exception ex)
            {
                var httpEx = ex as FlurlHttpException;

                // The null-conditional chain yields null when the exception is not a
                // FlurlHttpException or has no response, for example after a network failure. Null
                // matches no case, so it falls through to default.
                switch (httpEx?.Call?.Response?.StatusCode)
                {
                    // A 400 reply is reported as NoUserError. A 500, and any other status or
                    // failure, maps to OtherError, always with state false and an empty
                    // access_token.
                    case System.Net.HttpStatusCode.BadRequest:
                        return new ReturnTokenData { state = false, access_token = string.Empty, exception = LoginStateEx.NoUserError };

                    case System.Net.HttpStatusCode.InternalServerError:
                        return new ReturnTokenData { state = false, access_token = string.Empty, exception = LoginStateEx.OtherError };
                    default:
                        return new ReturnTokenData { state = false, access_token = string.Empty, exception = LoginStateEx.OtherError };

                }
            }
        }

        public static async Task<ReturnUserData> GetUserInfoAsync(string url, SignInData data , string token)
        {
            var client = new HttpClient();
            // The token goes into a default Authorization header of this per-call client. The
            // methods below repeat this pattern: each posts JSON, deserializes the body without
            // checking the status code, and has no catch, so exceptions propagate.
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            var returndata = JsonConvert.DeserializeObject<ReturnUserData>(await response.Content.ReadAsStringAsync());


            return returndata;

        }

        public static async Task<PostUserReturnJson<ReturnUserData>> UpdateUserInfoAsync(string url, ReturnUserData data, string token)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            var returndata = JsonConvert.DeserializeObject<PostUserReturnJson<ReturnUserData>>(await response.Content.ReadAsStringAsync());


            return returndata;

        }

        public static async Task<PostReturnJson<ReturnUserData>> SendLocation(string url, LocationData data, string token)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            var returndata = JsonConvert.DeserializeObject<PostReturnJson<ReturnUserData>>(await response.Content.ReadAsStringAsync());
            
            
            return returndata;

        }

        public static async Task<string> GetTwoFactorCode(string url, SignInData data, string token)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            // The body must itself be a JSON string literal in quotes; unquoted text makes
            // DeserializeObject throw.
            var returndata = JsonConvert.DeserializeObject<string>(await response.Content.ReadAsStringAsync());


            return returndata;

        }

        public static async Task<PostVerifyReturnJson<SignInData>> VerifyAsync(string url, SignInData data, string token)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            var returndata = JsonConvert.DeserializeObject<PostVerifyReturnJson<SignInData>>(await response.Content.ReadAsStringAsync());


            return returndata;

        }

        public static async Task<ChangePassReturn> ChangePassword(string url, ChangePassJson data, string token)
        {
            var client = new HttpClient();
            client.DefaultRequestHeaders.Add("Authorization", "Bearer " + token);
            var postdata = new StringContent(JsonConvert.SerializeObject(data));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            HttpResponseMessage response = await client.PostAsync(url, postdata);
            var returndata = JsonConvert.DeserializeObject<ChangePassReturn>(await response.Content.ReadAsStringAsync());


            return returndata;

        }

        /// <summary>
        /// Returns only whether the status was 2xx and ignores the response body. A network failure
        /// still throws.
        /// </summary>
        public async Task<bool> PutAsync(string url,INPUT_TYPE t) {
            var client = new HttpClient();
            HttpContent postdata = new StringContent(JsonConvert.SerializeObject(t));
            postdata.Headers.ContentType = new MediaTypeHeaderValue("application/json");
            var response = await client.PutAsync(url, postdata);
            return response.IsSuccessStatusCode;
    }
        public async Task<bool> DeleteAsync(string url) {
            var client = new HttpClient();
            // A null url is replaced by an empty string before the call, and the status success
            // flag is returned as in PutAsync.
            var response = await client.DeleteAsync(url ?? "");
            return response.IsSuccessStatusCode;
        }
    }
}
