/*
 * Payment step input: the premium response, cover dates, product name and formatted sum insured,
 * filled by BuyHomeViewModel.
 */
using System;

namespace MiroVio.Models.ApiModels
{
    public class PaymentPageData
    {
        public MotorPremiumReturnJson Json { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
        public string Product { get; set; }
        public string SumInsured { get; set; }
    }
}
