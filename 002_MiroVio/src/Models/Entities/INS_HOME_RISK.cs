/*
 * Home risk details for one policy, keyed by the plain int HR_PH_SYS_ID and listed in
 * INS_POLICY_HEAD.INS_HOME_RISK. Amounts are nullable decimals. The many _YN fields are strings,
 * so this type enforces no set of allowed values for them.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_HOME_RISK
    {
        public int HR_SYS_ID { get; set; }
        public int HR_PH_SYS_ID { get; set; }
        /// <summary>
        /// Nullable, so a missing amount stays null rather than collapsing into 0. Sums over these
        /// five fields need GetValueOrDefault or a null check.
        /// </summary>
        public Nullable<decimal> HR_BUILD_VAL { get; set; }
        public Nullable<decimal> HR_CONTENT_VAL { get; set; }
        public Nullable<decimal> HR_PUB_LIAB_VAL { get; set; }
        public Nullable<decimal> HR_PERS_ACDNT_VAL { get; set; }
        public Nullable<decimal> HR_RENT_VAL { get; set; }
        public string HR_HSEHOLD_INS_YN { get; set; }
        public string HR_FIRE_INS_YN { get; set; }
        public string HR_BURGLARY_INS_YN { get; set; }
        public string HR_INSURANCE_CLM_YN { get; set; }
        public string HR_RESIDENTIAL_BLD_YN { get; set; }
        public string HR_TRADE_IN_BLD_YN { get; set; }
        public string HR_WALL_CONST_DETL { get; set; }
        public string HR_ROOF_CONST_DETL { get; set; }
        public string HR_BLD_OCUPIED_YN { get; set; }
        public string HR_INS_ON_BLD_YN { get; set; }
        public string HR_MORTGAGE_YN { get; set; }
        public string HR_MORTGAGE_COMPANY { get; set; }
        public string HR_PA_FOR_SPOUSE_YN { get; set; }
        public string HR_STATUS { get; set; }
        public Nullable<DateTime> HR_CRTE_DATE { get; set; }
        public string HR_CRTE_BY { get; set; }
        public string HR_MOD_BY { get; set; }
        public string HR_BUILDING_LOCATION { get; set; }
        public string HR_BUILDING_DESCRIPTION { get; set; }
        public string HR_CONTENT_DESCRIPTION { get; set; }
        /// <summary>
        /// A single string, not a collection, so any list structure lives inside its text.
        /// </summary>
        public  string HR_CONTENT_LIST { get; set; }
        public Nullable<DateTime> HR_MOD_DATE { get; set; }
    }
}
