/*
 * The payer's email, first and last name, and chosen payment mode for confirming a payment.
 */
namespace MiroVio.Models.PaymentModels
{
    public class ConfirmPayJson
    {
        public string email { get; set; }
        public string firstName { get; set; }
        public string lastName { get; set; }
        public string paymentMode { get; set; }
    }
}
