/*
 * Generic wrapper pairing a success flag with a payload of type T.
 */
namespace MiroVio.Models.PaymentModels
{
    public class InvoiceResponse<T>
    {
        public bool state { get; set; }
        public T data { get; set; }
    }
}
