/*
 * Policy-level risk record listed in INS_POLICY_HEAD.INS_PA_RISK and keyed by the plain int
 * PR_PH_SYS_ID. It mirrors INS_PA_QUOTE under a PR_ prefix, adds PR_BENEFICIARY_DETL and drops the
 * benefit and premium amounts.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_PA_RISK
    {
        public int PR_SYS_ID { get; set; }
        public int PR_PH_SYS_ID { get; set; }
        public Nullable<decimal> PR_HEIGHT { get; set; }
        public Nullable<decimal> PR_WEIGHT { get; set; }
        public string PR_MARITAL_STATUS { get; set; }
        public string PR_WORK_NATURE { get; set; }
        public string PR_ACCIDENT_YN { get; set; }
        public string PR_ACCIDENT_DETL { get; set; }
        /// <summary>
        /// Nothing links this nullable date to PR_ACCIDENT_YN, so each is set independently.
        /// </summary>
        public Nullable<DateTime> PR_ACCIDENT_DATE { get; set; }
        public string PR_ACCT_DURATION { get; set; }
        public string PR_MAIN_ACTIVITIES { get; set; }
        public string PR_OTHER_ACTIVITY_YN { get; set; }
        public string PR_HAZARD_DESC { get; set; }
        public string PR_SPECIAL_TERMS_YN { get; set; }
        public string PR_INS_CANCELLED_YN { get; set; }
        public string PR_INCREASED_PRM_YN { get; set; }
        public string PR_BENEFICIARY_DETL { get; set; }
        public string PR_CRTE_BY { get; set; }
        public Nullable<DateTime> PR_CRTE_DATE { get; set; }
        public string PR_MOD_BY { get; set; }
        public Nullable<DateTime> PR_MOD_DATE { get; set; }
        public string PR_STATUS { get; set; }
    }
}
