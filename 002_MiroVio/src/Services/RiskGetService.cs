/*
 * Fetches the risk list for a product code by filling the format placeholders of RiskLovUrl
 * through string.Format. On any exception it returns a new empty list, so the failure path gives
 * no null.
 */
using System;
using System.Collections.Generic;
using MiroVio.Models;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    class RiskGetService
    {
        public async Task<IEnumerable<Models.Lovs.makelov>> GetRiskLov(string productCode)
        {
            try
            {
                var result = await RestClient<int, Models.Lovs.makelov>.GetListAsync(string.Format(APIs.RiskLovUrl, productCode));

                return result;
            }
            catch (Exception)
            {
                return new List<Models.Lovs.makelov>();
            }
        }
    }
}
