/*
 * Home insurance quote that serves as both the form and the request body: contact details, cover
 * and currency, five sums insured, property descriptions and cover dates. BuyHomeViewModel
 * validates it, stamps status, platform and client id, then posts it for a premium.
 */
using System;

namespace MiroVio.Models.ProductModels
{
    public class HomePremium
    {
        public int? QH_SYS_ID { get; set; }
        public string STATUS { get; set; }
        public string PLATFORM { get; set; }
        public int? CLIENT_ID { get; set; }
        public int? POL_ID { get; set; }
        public string FULL_NAME { get; set; }
        public string PHONE_NUMBER { get; set; }
        public string EMAIL { get; set; }
        public string ADDRESS { get; set; }
        public string OCCUPATION { get; set; }
        public string COVER_CODE { get; set; }
        public string CURRENCY_CODE { get; set; }
        public string CURRENCY_NAME { get; set; }
        public decimal BUILDING_SI { get; set; }
        public decimal CONTENT_SI { get; set; }
        public decimal RENT_SI { get; set; }
        public decimal PL_SI { get; set; }
        public decimal PA_SI { get; set; }
        /// <summary>
        /// The user does not enter this; BuyHomeViewModel.Post sets it to the sum of the five SI
        /// fields, for example 100000 + 20000 + 0 + 5000 + 0 = 125000.
        /// </summary>
        public decimal TOTAL_SI { get; set; }
        public string BUILDING_LOCATION { get; set; }
        public string BUILDING_DESCRIPTION { get; set; }
        public string CONTENT_DESCRIPTION { get; set; }
        public string CONTENT_LIST { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
    }
}
