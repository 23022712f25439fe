/*
 * Reads a client's policies, all policies and a client's payment history, confirms a policy with a
 * status, and posts a payment log, each through one REST call whose result is returned as is. No
 * method catches, so failures reach the caller. Confirm and PaymentHistory are static, while the
 * rest need an instance.
 */
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class PolicyService
    {
        public async Task<IEnumerable<INS_POLICY_HEAD>> GetPolicies(int? clientId)
        {
            // A null clientId interpolates as an empty string, so the URL then ends in a bare
            // slash. The same holds in PaymentHistory.
            var result = await RestClient<int, INS_POLICY_HEAD>.GetListAsync($"{APIs.CustomerPoliciesUrl}/{clientId}");
            return result;
        }

        public async Task<IEnumerable<INS_POLICY_HEAD>> GetAllPolicies()
        {
            var result = await RestClient<int, INS_POLICY_HEAD>.GetListAsync(APIs.GetAllPoliciesUrl);

            return result;
        }

        public static async Task<PolicyConfirmReturnJson> Confirm(string status, int polId)
        {
            var result = await RestClient<int, PolicyConfirmReturnJson>
                        .GetSingleAsync($"{APIs.ConfirmPolicyUrl}/{status}/{polId}");

            return result;
        }

        public static async Task<IEnumerable<INS_BILLING_REGISTER>> PaymentHistory(int? clientId)
        {
            var result = await RestClient<int, INS_BILLING_REGISTER>.GetListAsync($"{APIs.PaymentHistoryUrl}/{clientId}");

            return result;
        }

        public async Task<PostReturnJson<string>> PaymentLog(PaymentLogJson json)
        {
            var result =
                await RestClient<PaymentLogJson, PostReturnJson<string>>.PostAsync(APIs.PaymentLogUrl, json);

            return result;
        }
    }
}
