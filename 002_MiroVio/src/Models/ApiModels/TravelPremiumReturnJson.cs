/*
 * Premium result whose amounts are non-nullable decimals, so missing values read 0. Only
 * CURRENCY_RATE is nullable.
 */
namespace MiroVio.Models.ApiModels
{
    public class TravelPremiumReturnJson
    {
        public decimal NetPremFC { get; set; }
        public decimal NetPremBC { get; set; }
        public int ID { get; set; }
        public decimal SiMob { get; set; }
        public string CURRENCY { get; set; }
        public decimal? CURRENCY_RATE { get; set; }
    }
}
