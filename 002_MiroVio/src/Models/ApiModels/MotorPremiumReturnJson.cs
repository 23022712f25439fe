/*
 * Premium result with nullable net amounts, a discount and ActualPrem, plus a CURRENCY code and
 * its CURRENCY_RATE.
 */
namespace MiroVio.Models.ApiModels
{
    public class MotorPremiumReturnJson
    {
        public decimal? NetPremFC { get; set; }
        public decimal? NetPremBC { get; set; }
        public int ID { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? CURRENCY_RATE { get; set; }
        public decimal? ActualPrem { get; set; }
        public string CURRENCY { get; set; }
    }
}
