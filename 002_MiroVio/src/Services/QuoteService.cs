/*
 * Lists a customer's quote headers by appending a slash and the phone number to CustomerQuotesUrl.
 * The class is internal, and any exception from the call reaches the caller.
 */
using System.Threading.Tasks;
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using System.Collections.Generic;

namespace MiroVio.Services
{
    class QuoteService
    {

        public static async Task<IEnumerable<INS_QUOTE_HEADER>> CustomerQuotes(string phone)
        {
            var result = await RestClient<int, INS_QUOTE_HEADER>.GetListAsync(APIs.CustomerQuotesUrl + "/" + phone);

            return result;
        }
    }
}
