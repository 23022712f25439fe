/*
 * Pairs an integer ID with a non-nullable decimal PREMIUM.
 */
namespace MiroVio.Models.PaymentModels
{
    public class PayData
    {
        public int ID { get; set; }

        public decimal PREMIUM { get; set; }
    }
}
