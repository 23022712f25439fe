/*
 * Holds one flat row of PAC_ fields, received as the data list of AgtComResponse.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.AgentModels
{
    public class AgentCommission
    {
        /// <summary>
        /// PAC_SYS_ID is the only non-nullable number, so when the value is missing it deserializes
        /// as 0. Every other number and date here stays null instead.
        /// </summary>
        public int PAC_SYS_ID { get; set; }
        public string PAC_PRODUCT_CODE { get; set; }
        public string PAC_RISK_CODE { get; set; }
        public int? PAC_CLIENT_ID { get; set; }
        public decimal? PAC_COMM_RATE { get; set; }
        public decimal? PAC_TOTAL_PREM { get; set; }
        public decimal? PAC_COMM_AMNT { get; set; }
        /// <summary>
        /// PAC_PAID_YN is a string, not a bool, so the flag text is kept exactly as received.
        /// </summary>
        public string PAC_PAID_YN { get; set; }
        public int? PAC_PH_SYS_ID { get; set; }
        public DateTime? PAC_PAID_DATE { get; set; }
        public string PAC_CRTE_BY { get; set; }
        public DateTime? PAC_CRTE_DATE { get; set; }
        public string PAC_MOD_BY { get; set; }
        public DateTime? PAC_MOD_DATE { get; set; }
        public string PAC_STATUS { get; set; }
        public string PAC_CHANNEL { get; set; }
        public string PAC_POL_NO { get; set; }
        public string PAC_PROD_NAME { get; set; }
        public string PAC_CUST_NAME { get; set; }
        

    }
}
