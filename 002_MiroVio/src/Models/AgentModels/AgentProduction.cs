/*
 * Holds one flat BR_ record with a policy number, amounts, product and cover codes and names,
 * customer details and BR_INT_ contact fields.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.AgentModels
{
    public class AgentProduction
    {
        /// <summary>
        /// BR_SYS_ID is the only non-nullable number, so an absent value reads 0. BR_PREM, BR_SI,
        /// BR_CLIENT_ID and both dates are nullable.
        /// </summary>
        public int BR_SYS_ID { get; set; }
        public string BR_POL_NO { get; set; }
        public decimal? BR_PREM { get; set; }
        public decimal? BR_SI { get; set; }
        public int? BR_CLIENT_ID { get; set; }
        public string BR_PRD_CODE { get; set; }
        public string BR_PRD_NAME { get; set; }
        public string BR_CVR_CODE { get; set; }
        public string BR_CVR_NAME { get; set; }
        public DateTime? BR_CRTE_DATE { get; set; }
        public string BR_CRTE_BY { get; set; }
        public string BR_STATUS { get; set; }
        public string BR_CUST_NAME { get; set; }
        /// <summary>
        /// A record without a birth date keeps null here rather than DateTime.MinValue.
        /// </summary>
        public DateTime? BR_CUST_DOB { get; set; }
        public string BR_CUST_PHONE { get; set; }
        public string BR_CUST_EMAIL { get; set; }
        public string BR_CHANNEL { get; set; }
        public string BR_INT_NAME { get; set; }
        public string BR_INT_EMAIL { get; set; }
        public string BR_INT_PHONE { get; set; }

    }
}
