/*
 * A success flag and a message, plus the receipt as a string.
 */
namespace MiroVio.Models.PaymentModels
{
    public class ReceiptResponse
    {
        public bool state { get; set; }
        public string message { get; set; }
        public string receipt { get; set; }
    }
}
