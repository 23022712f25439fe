/*
 * Posts an INS_QT_REQUEST to RequestQuoteUrl and returns the server's int-typed reply unchanged.
 * There is no catch, so any exception from the call passes to the caller.
 */
using MiroVio.Models.ApiModels;
using MiroVio.Models.Entities;
using MiroVio.Plugin.RestClient;
using System;
using System.Threading.Tasks;

namespace MiroVio.Services
{
    public class QuoteRequestService
    {
        public async Task<ReturnJson<int>> Send(INS_QT_REQUEST rquote)
        {
            var result = await RestClient<INS_QT_REQUEST, ReturnJson<int>>.PostAsync(APIs.RequestQuoteUrl, rquote);

            return result;
        }
    }
}
