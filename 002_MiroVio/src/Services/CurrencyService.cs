using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using MiroVio.Models;
using Plugin.RestClient;

namespace MiroVio.Services
{
    class CurrencyService
    {
        public static async Task<System.Collections.Generic.IEnumerable<CURRENCY_LOV>> GetCurrency()
        {

            try
            {
                var currency =
                   await RestClient<int, CURRENCY_LOV>.GetListAsync($"{APIs.GetCurrencyUrl}");

                return currency;
            }
            catch (Exception)
            {
                return new List<CURRENCY_LOV>();
            }
        }
    }
}
