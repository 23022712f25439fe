/*
 * Four string fields: status, message, contact number and email address.
 */
namespace MiroVio.Models.ApiModels
{
    public class Feedback
    {
        public string Status { get; set; }
        public string Message { get; set; }
        public string ContactNumber { get; set; }
        public string EmailAddress { get; set; }
    }
}
