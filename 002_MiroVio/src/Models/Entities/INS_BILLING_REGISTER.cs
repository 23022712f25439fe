/*
 * One billing register row. Every numeric, date and key field is nullable, so absent values read
 * as null rather than 0. FormattedDate, HasShadow and BorderColor are display fields that this
 * class never sets.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.Entities
{
    public class INS_BILLING_REGISTER
    {
        public int? BR_SYS_ID { get; set; }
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
    
        /// <summary>
        /// A plain string with no link to BR_CRTE_DATE, so whoever changes the date must also
        /// refresh this text.
        /// </summary>
        public string FormattedDate { get; set; }

        public bool HasShadow { get; set; }

        public Color BorderColor { get; set; }
    }
}
