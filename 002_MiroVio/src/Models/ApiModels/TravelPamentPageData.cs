/*
 * Travel payment step input: the premium response, cover dates, the sum insured as text and its
 * currency.
 */
using System;

namespace MiroVio.Models.ApiModels
{
    public class TravelPamentPageData
    {
        public TravelPremiumReturnJson Json { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string SiCurrency { get; set; }
        public string SumInsured { get; set; }
    }
}
