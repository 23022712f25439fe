/*
 * Loads the currency list as code/name entries. On any exception it returns an empty list rather
 * than null or an exception, so callers can bind or iterate the result without a null check.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiroVio.Models;
using MiroVio.Plugin.RestClient;

namespace MiroVio.Services
{
    class CurrencyService
    {
        public static async Task<System.Collections.Generic.IEnumerable<Models.Lovs.makelov>> GetCurrency()
        {

            try
            {
                var currency =
                   await RestClient<int, Models.Lovs.makelov>.GetListAsync(APIs.GetCurrencyUrl);

                return currency;
            }
            catch (Exception)
            {
                return new List<Models.Lovs.makelov>();
            }
        }
    }
}
