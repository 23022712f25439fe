/*
 * Same shape as InvoiceResponse<T>: a success flag and a payload of type T.
 */
namespace MiroVio.Models.PaymentModels
{
    public class InvoiceStatusResponse<T>
    {
        public bool state { get; set; }
        public T data { get; set; }
    }
}
