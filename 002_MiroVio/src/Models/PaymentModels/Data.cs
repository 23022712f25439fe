/*
 * A checkout id paired with the URL that opens that checkout.
 */
namespace MiroVio.Models.PaymentModels
{
    public class Data
    {
        public string CheckoutId { get; set; }
        public string CheckoutUrl { get; set; }
    }
}
