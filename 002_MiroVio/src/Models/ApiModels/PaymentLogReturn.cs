/*
 * Result with PascalCase State and Message, unlike the lowercase envelopes beside it.
 */
namespace MiroVio.Models.ApiModels
{
    public class PaymentLogReturn
    {
        public bool State { get; set; }
        public string Message { get; set; }
    }
}
