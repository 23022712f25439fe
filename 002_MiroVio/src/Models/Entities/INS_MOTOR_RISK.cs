/*
 * Motor risk record for one policy, listed in INS_POLICY_HEAD.INS_MOTOR_RISK and keyed back by the
 * plain int MR_PH_SYS_ID. MR_MANUF_YEAR, MR_CC and the codes are strings, so no numeric checks
 * apply to them at this level.
 */
using Newtonsoft.Json;
using System;
namespace MiroVio.Models.Entities
{
    public class INS_MOTOR_RISK
    {
        public int MR_SYS_ID { get; set; }
        /// <summary>
        /// Non-nullable int, so an absent value reads as 0.
        /// </summary>
        public int MR_NO_SEATS { get; set; }
        public string MR_ADD_TPPD_YN { get; set; }
        /// <summary>
        /// MR_TPPD, MR_ADD_TPPD and MR_TOTAL_TPPD are stored separately. Nothing here computes the
        /// total from the other two, so writers must keep all three consistent.
        /// </summary>
        public Nullable<decimal> MR_TPPD { get; set; }
        public Nullable<decimal> MR_ADD_TPPD { get; set; }
        public Nullable<decimal> MR_TOTAL_TPPD { get; set; }
        public string MR_MANUF_YEAR { get; set; }
        public string MR_REG_NO { get; set; }
        public string MR_MAKE_CODE { get; set; }
        public string MR_MAKE { get; set; }
        public string MR_MODEL_CODE { get; set; }
        public string MR_MODEL { get; set; }
        public string MR_BODY_TYPE { get; set; }
        public string MR_CC { get; set; }
        public string MR_CHASSIS_NO { get; set; }
        public string MR_STATUS { get; set; }
        public string MR_BUY_BCK { get; set; }

        public Nullable<DateTime> MR_CRTE_DATE { get; set; }
        public string MR_CRTE_BY { get; set; }
        public string MR_MOD_BY { get; set; }
        public Nullable<DateTime> MR_MOD_DATE { get; set; }
        public string MR_STICKER_NO { get; set; }
        public string MR_COVER_NOTE { get; set; }
        public string MR_COMMENT3 { get; set; }
        public int MR_PH_SYS_ID { get; set; }
        public Nullable<DateTime> MR_DOB { get; set; }
        public string MR_ID_TYPE { get; set; }
        public string MR_ID { get; set; }
        public string MR_COLOUR { get; set; }
    }
}
