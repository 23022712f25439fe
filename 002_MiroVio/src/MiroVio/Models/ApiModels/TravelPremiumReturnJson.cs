namespace MiroVio.Models.ApiModels
{
    public class TravelPremiumReturnJson
    {
        public decimal NetPremFC { get; set; }
        public decimal NetPremBC { get; set; }
        public int ID { get; set; }
        public decimal SiMob { get; set; }
    }
}
