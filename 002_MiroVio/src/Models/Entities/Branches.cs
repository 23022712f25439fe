/*
 * Flat record of one office, made of text fields plus two nullable timestamps, OFF_CRTE_DATE and
 * OFF_MOD_DATE, each placed beside a text field.
 */
using System;

namespace MiroVio.Models.Entities
{
    public class Branches
    {
        public string OFF_CODE { get; set; }
        public string OFF_NAME { get; set; }
        public string OFF_DESC { get; set; }
        public string OFF_CHANEL { get; set; }
        public string OFF_ADDRESS1 { get; set; }
        public string OFF_PHYSICAL_LOCAT { get; set; }
        public string OFF_PHONE { get; set; }
        public string OFF_MOBILE { get; set; }
        public string OFF_FAX { get; set; }
        public string OFF_EMAIL { get; set; }
        public string OFF_CLAIM_EMAIL { get; set; }
        public string OFF_POLICY_EMAIL { get; set; }
        public string OFF_MANAGER { get; set; }
        public string OFF_CMP_CODE { get; set; }
        public string OFF_CRTE_BY { get; set; }
        /// <summary>
        /// Nullable, so an absent value stays null instead of DateTime.MinValue. Code that formats
        /// either timestamp must check HasValue first.
        /// </summary>
        public DateTime? OFF_CRTE_DATE { get; set; }
        public string OFF_MOD_BY { get; set; }
        public DateTime? OFF_MOD_DATE { get; set; }
        public string OFF_STATUS { get; set; }

    }
}
