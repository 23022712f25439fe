/*
 * Personal accident quote: proposer contact, work nature and hazard description, currency, a
 * single sum insured and cover dates; LocalCache.PAQuote holds one while it is pending.
 */
using System;

namespace MiroVio.Models.ProductModels
{
    public class PAPremium
    {
        public int? QH_SYS_ID { get; set; }
        public string STATUS { get; set; }
        public string PLATFORM { get; set; }
        public int? CLIENT_ID { get; set; }
        public int? POL_ID { get; set; }
        public string FULL_NAME { get; set; }
        public string PHONE { get; set; }
        public string EMAIL { get; set; }
        public string ADDRESS { get; set; }
        public string WORK_NATURE { get; set; }
        public string HAZARD_DESC { get; set; }
        public string CURRENCY { get; set; }
        /// <summary>
        /// A non-nullable decimal, so if it is left unset it is 0.
        /// </summary>
        public decimal SUM_INSURED { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
    }
}
