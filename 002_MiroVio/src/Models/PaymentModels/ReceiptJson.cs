/*
 * Two lowercase text fields, phone and message, serialized under exactly those names.
 */
namespace MiroVio.Models.PaymentModels
{
    public class ReceiptJson
    {
        public string phone { get; set; }
        public string message { get; set; }
    }
}
