/*
 * Flat body for logging a payment: token, policy and client ids, delivery choice, address and
 * branch, amounts, referral and payment mode.
 */
namespace MiroVio.Models.ApiModels
{
    public class PaymentLogJson
    {
        public string TOKEN { get; set; }
        public int? POL_ID { get; set; }
        public int? CLIENT_ID { get; set; }
        public string DELIV_YN { get; set; }
        public string ADDRESS { get; set; }       
        public string BRANCH { get; set; }       
        public decimal? PREMIUM { get; set; }
        public decimal? AMOUNT { get; set; }
        public string REFERRAL { get; set; }      
        /// <summary>
        /// EXTRA_PREM and EXTRA_PREM_OPTION are strings, unlike the decimal PREMIUM and AMOUNT.
        /// </summary>
        public string EXTRA_PREM { get; set; }      
        public string PAYMENT_MODE { get; set; }      
        public string EXTRA_PREM_OPTION { get; set; }      
        /// <summary>
        /// DELIV_FEE is the only non-nullable decimal, so it is sent as 0 when not set.
        /// </summary>
        public decimal DELIV_FEE { get; set; }

    }
}
