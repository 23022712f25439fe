/*
 * Posts a feedback record to the save endpoint and returns the server's typed reply. Any exception
 * is turned into a reply with state false and a "data not saved" message instead of propagating.
 */
using System;
using MiroVio.Models.ApiModels;
using MiroVio.Plugin.RestClient;
using System.Threading.Tasks;


namespace MiroVio.Services
{
    public class FeedbackService
    {
        public async Task<FeedbackPostReturnJson<SaveFeedbackReturnJson>> save_feedback(Feedback feedback)
        {
            try
            {
                return await RestClient<Feedback, FeedbackPostReturnJson<SaveFeedbackReturnJson>>.PostAsync(APIs.SaveFeedbackUrl, feedback);
            }
            catch (Exception)
            {
                return new FeedbackPostReturnJson<SaveFeedbackReturnJson> { state = false, message = "Server Error. Data not saved" };
            }
        }
    }
}
