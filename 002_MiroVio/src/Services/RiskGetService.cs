using System;
using System.Collections.Generic;
using MiroVio.Models;
using MiroVio.Plugin.RestClient;
using MiroVio.Resources;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    class RiskGetService
    {
        public async Task<IEnumerable<RISK_LOV>> GetRiskLov(string productCode)
        {
            try
            {
                var result = await RestClient<int, RISK_LOV>.GetListAsync(string.Format(APIs.RiskLovUrl, productCode));

                return result;
            }
            catch (Exception)
            {
                return new List<RISK_LOV>();
            }
        }
    }
}
