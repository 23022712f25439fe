/*
 * Premium result with nullable NetPremFC and NetPremBC, a discount, a final amount, a FULL_NAME
 * and a non-nullable ID.
 */
namespace MiroVio.Models.ApiModels
{
    public class HomePremiumReturnJson
    {
        public decimal? NetPremFC { get; set; }
        public decimal? NetPremBC { get; set; }
        public string FULL_NAME { get; set; }
        public decimal? DiscountAmount { get; set; }
        public decimal? FinalPrem { get; set; }
        public int ID { get; set; }
    }
}
