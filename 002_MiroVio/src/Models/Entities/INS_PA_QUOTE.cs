/*
 * Quote-stage counterpart of INS_PA_RISK: it has the same fields under a PQ_ prefix, adds three
 * benefit and premium pairs and PQ_PLATFORM, and lacks the beneficiary field.
 * INS_QUOTE_HEADER.INS_PA_QUOTE lists these entries, linked by the nullable PQ_QH_SYS_ID.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_PA_QUOTE
    {
        public int PQ_SYS_ID { get; set; }
        public Nullable<int> PQ_QH_SYS_ID { get; set; }
        /// <summary>
        /// Nullable decimals; the type fixes no unit or range for them.
        /// </summary>
        public Nullable<decimal> PQ_HEIGHT { get; set; }
        public Nullable<decimal> PQ_WEIGHT { get; set; }
        public string PQ_MARITAL_STATUS { get; set; }
        public string PQ_WORK_NATURE { get; set; }
        public string PQ_ACCIDENT_YN { get; set; }
        public string PQ_ACCIDENT_DETL { get; set; }
        public Nullable<DateTime> PQ_ACCIDENT_DATE { get; set; }
        public string PQ_ACCT_DURATION { get; set; }
        public string PQ_MAIN_ACTIVITIES { get; set; }
        public string PQ_OTHER_ACTIVITY_YN { get; set; }
        public string PQ_HAZARD_DESC { get; set; }
        public string PQ_SPECIAL_TERMS_YN { get; set; }
        public string PQ_INS_CANCELLED_YN { get; set; }
        public string PQ_INCREASED_PRM_YN { get; set; }
        public string PQ_CRTE_BY { get; set; }
        public Nullable<DateTime> PQ_CRTE_DATE { get; set; }
        public string PQ_MOD_BY { get; set; }
        public Nullable<DateTime> PQ_MOD_DATE { get; set; }
        public string PQ_STATUS { get; set; }
        /// <summary>
        /// Each of the three covers has a benefit field and a premium field, and the type does not
        /// relate them. Any premium total must be summed by callers from PQ_TTD_PREM, PQ_DEATH_PREM
        /// and PQ_MEDICAL_PREM, with a default for null.
        /// </summary>
        public Nullable<decimal> PQ_TTD_BENEFIT { get; set; }
        public Nullable<decimal> PQ_TTD_PREM { get; set; }
        public Nullable<decimal> PQ_DEATH_BENEFIT { get; set; }
        public Nullable<decimal> PQ_DEATH_PREM { get; set; }
        public Nullable<decimal> PQ_MEDICAL_BENEFIT { get; set; }
        public Nullable<decimal> PQ_MEDICAL_PREM { get; set; }
        public string PQ_PLATFORM { get; set; }
    }
}
