/*
 * Central policy record, in three blocks. First come header values: product, risk, currency,
 * dates, sums and premiums, with nearly every key, date and amount nullable. Next come child
 * sequences for home, motor, PA and travel risks and for payment logs. Last, from PolicyStatus
 * onward, comes presentation state that uses Xamarin.Forms Color, so the same object carries both
 * data and display styling.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace MiroVio.Models.Entities
{
    public class INS_POLICY_HEAD
    {
        public int? PH_SYS_ID { get; set; }
        public int? PH_CLIENT_ID { get; set; }
        public string PH_PRD_CODE { get; set; }
        public string PH_IMG_URL { get; set; }
        public string PH_RSK_CODE { get; set; }
        public string PH_PRD_NAME { get; set; }
        public string PH_RSK_NAME { get; set; }
        public string PH_CUR_CODE { get; set; }
        /// <summary>
        /// Stored beside PH_SI and PH_SI_FC, but this type never converts between the two sums with
        /// the rate.
        /// </summary>
        public decimal? PH_CUR_RATE { get; set; }
        public DateTime? PH_FROM_DATE { get; set; }
        public DateTime? PH_TO_DATE { get; set; }
        public int? PH_DAYS { get; set; }
        public decimal? PH_SI { get; set; }
        public decimal? PH_SI_FC { get; set; }
        /// <summary>
        /// PH_PREM, PH_DISCOUNT_AMT, PH_DELIV_FEE and PH_FINAL_PREM are independent fields. No
        /// arithmetic here links them, so whoever changes one must also update the final figure.
        /// </summary>
        public decimal? PH_PREM { get; set; }
        public decimal? PH_EXTRA_PREM_BC { get; set; }
        public string PH_STATUS { get; set; }
        public string PH_TXT_STATE { get; set; }
        public DateTime? PH_CRTE_DATE { get; set; }
        public string PH_CRTE_BY { get; set; }
        public string PH_MOD_BY { get; set; }
        public string PH_POL_NO { get; set; }
        public string PH_OCCUPATION { get; set; }
        public string PH_ADDRESS { get; set; }
        public DateTime? PH_MOD_DATE { get; set; }

        public string PH_PAYMENT_MODE { get; set; }
        public string PH_CUST_NAME { get; set; }
        public string PH_CUST_EMAIL { get; set; }
        public string PH_CUST_PHONE { get; set; }
        public string PH_INT_PHONE { get; set; }
        public string PH_INT_NAME { get; set; }
        public string PH_INT_EMAIL { get; set; }
        public string PH_DELIV_BRNCH { get; set; }
        public string PH_DELIV_ADRS { get; set; }
        public string PH_DELIV_YN { get; set; }
        public string PH_REFERAL { get; set; }
        public decimal? PH_DISCOUNT_AMT { get; set; }
        public decimal? PH_FINAL_PREM { get; set; }
        public decimal? PH_DELIV_FEE { get; set; }
        /// <summary>
        /// A string, unlike the decimal premiums. TotalPrem further down is a separate string
        /// property, and setting one does not change the other.
        /// </summary>
        public string TOTAL_PREM { get; set; }
        /// <summary>
        /// Declared as IEnumerable, so consumers can only enumerate and cannot add. Each sequence
        /// is null unless assigned.
        /// </summary>
        public virtual System.Collections.Generic.IEnumerable<INS_HOME_RISK> INS_HOME_RISK { get; set; }
        public virtual System.Collections.Generic.IEnumerable<INS_MOTOR_RISK> INS_MOTOR_RISK { get; set; }
        public virtual System.Collections.Generic.IEnumerable<INS_PA_RISK> INS_PA_RISK { get; set; }
        public virtual System.Collections.Generic.IEnumerable<INS_TRAVEL_RISK> INS_TRAVEL_RISK { get; set; }
        public virtual System.Collections.Generic.IEnumerable<INS_PAYMENT_LOG> INS_PAYMENT_LOG { get; set; }

        public string PolicyStatus { get; set; }
        public string PolicyButtonText { get; set; }
        public string PolicyButtonImage { get; set; }
        public bool RoadSideYN { get; set; }
        /// <summary>
        /// IsMotorComprehensive and IsNotMotorComprehensive are two independent flags. Nothing here
        /// keeps one the negation of the other.
        /// </summary>
        public bool IsMotorComprehensive { get; set; }
        public bool IsNotMotorComprehensive { get; set; }
        public string FormattedStartDate { get; set; }
        public string FormattedEndDate { get; set; }
        public bool FrameHasShadow { get; set; }
        public string TotalPrem { get; set; }
        /// <summary>
        /// A string, while PH_SYS_ID is int?; the type keeps the two separate and does not sync
        /// them.
        /// </summary>
        public string PolicyId { get; set; }
        public Color PolicyBackgroundColor { get; set; }
        public Color PolicyStatusBackgroundColor { get; set; }
        public Color PolicyStatusTextColor { get; set; }
        public Color PolicyTextColor { get; set; }
        public Color PolicySmallHeadingTextColor { get; set; }
        public Color PolicyButtonBackgroundColor { get; set; }
        public Color PolicyButtonTextColor { get; set; }
        public Color BorderColor { get; set; }
    }
}
