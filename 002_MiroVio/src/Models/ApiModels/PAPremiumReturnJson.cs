/*
 * Premium result with nullable net, discount and final amounts, a STATUS string and a non-nullable
 * ID.
 */
namespace MiroVio.Models.ApiModels
{
    public class PAPremiumReturnJson
    {
        public decimal? NetPremFC { get; set; }
        public decimal? NetPremBC { get; set; }
        public int ID { get; set; }
        public string STATUS { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? FinalPrem { get; set; }
    }
}
