/*
 * Fetches agent commission and production records from REST endpoints keyed by client id, and
 * builds a code/name list of agents from a bearer-authenticated user lookup. The two client-id
 * methods catch any exception and hand back a placeholder with state false, while GetAgents lets
 * failures reach its caller.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using MiroVio.Models.AgentModels;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Lovs;
using MiroVio.Plugin.RestClient;
using Flurl;
using Flurl.Http;

namespace MiroVio.Services
{
    public class AgentService
    {
        public async Task<AgtComResponse> GetAgentCommission(int? clientId)
        {
            try
            {              
                // The id is appended straight to the base URL; a null clientId interpolates as
                // nothing, leaving just the base URL.
                string url = $"{APIs.AgtCommUrl}{clientId}";                
                var comm = await RestClient<int, AgtComResponse>.GetSingleAsync(url);

                return comm;
            }
            catch (Exception)
            {
                return new AgtComResponse() { state = false };
            }
        }
        public async Task<object> GetAgentProduction(int? clientId)
        {
            try
            {              
                string url = $"{APIs.AgtProdUrl}{clientId}";              
                var prod = await RestClient<int, List<AgentProduction>>.GetSingleAsync(url);

                return prod;
            }
            catch (Exception)
            {
                // The declared return type is object, so this anonymous state-false value can be
                // returned in place of the production list.
                return new { state = false };

            }
        }
        public async Task<List<makelov>> GetAgents(Url url, string token)
        {
            List<ReturnUserData> users = await url.WithOAuthBearerToken(token).GetAsync().ReceiveJson<List<ReturnUserData>>();
            List<makelov> agents = new List<makelov>();
            // Only users on the Agent channel become entries, with agencyCode as CODE and fullName
            // as NAME; an empty user list returns null, but users with no agents give an empty
            // list.
            if(users.Any())
            {
                foreach (var user in users)
                {
                    if(user.channel == Channel.Agent)
                    {
                        agents.Add(new makelov { CODE = user.agencyCode, NAME = user.fullName});
                    }
                }
                return agents;
            }
            return null;
        }
    }
}
