/*
 * Retrieves branch data from configured endpoints. GetBranches returns full branch records, or
 * null on any exception; GetBranchesLov returns code/name entries and lets exceptions reach the
 * caller.
 */
using System;
using System.Collections.Generic;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;
using MiroVio.Models.Lovs;

namespace MiroVio.Services
{
    public class BranchesServices
    {
        public async Task<List<Branches>> GetBranches(string n)
        {
            try
            {

                var branches =
                   await RestClient<string, List<Branches>>.GetSingleAsync(APIs.BranchesUrl);
                return branches;
            }
            catch (Exception)
            {
                return null;
            }
        }
        public async Task<IList<makelov>> GetBranchesLov()
        {
            // No try/catch here, so a failed request throws to the caller.
            var branch = await RestClient<int, makelov>.GetListAsync(APIs.BranchesLovUrl);
            return branch;
        }
    }
}
