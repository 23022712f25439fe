/*
 * A state flag with a single PaymentStatusV2 as its data.
 */
using MiroVio.Models.PaymentModels;

namespace MiroVio.Models.ApiModels
{
    public class RequestCatcher
    {
        public bool state { get; set; }
        public PaymentStatusV2 data { get; set; }
    }
}
