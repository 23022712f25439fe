/*
 * Quote header, shaped like the top block of INS_POLICY_HEAD under a QH_ prefix. It holds one List
 * per product line (home, motor, travel, PA) and ends with display fields. INS_HOME_QUOTE and
 * INS_TRAVEL_QUOTE point back here through their own INS_QUOTE_HEADER property.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MiroVio.Models.Entities
{
    public class INS_QUOTE_HEADER
    {
        /// <summary>
        /// Nullable, so a header can exist without a key.
        /// </summary>
        public Nullable<int> QH_SYS_ID { get; set; }
        public string QH_FULL_NAME { get; set; }
        public string QH_CONTACT_NO { get; set; }
        public string QH_EMAIL { get; set; }
        public string QH_PRD_CODE { get; set; }
        public string QH_PRD_NAME { get; set; }
        public string QH_RSK_CODE { get; set; }
        public string QH_RSK_NAME { get; set; }
        public string QH_CUR_CODE { get; set; }
        public Nullable<decimal> QH_CUR_RATE { get; set; }
        public Nullable<DateTime> QH_FROM_DATE { get; set; }
        public Nullable<DateTime> QH_TO_DATE { get; set; }
        public Nullable<int> QH_DAYS { get; set; }
        public Nullable<decimal> QH_SI { get; set; }
        public Nullable<decimal> QH_PREM { get; set; }
        public string QH_STATUS { get; set; }
        public string QH_TXT_STATE { get; set; }
        public Nullable<DateTime> QH_CRTE_DATE { get; set; }
        public string QH_CRTE_BY { get; set; }
        public string QH_MOD_BY { get; set; }
        public Nullable<DateTime> QH_MOD_DATE { get; set; }
        /// <summary>
        /// QH_PREM, QH_DISCOUNT_AMT and QH_FINAL_PREM are each stored as given. The type does not
        /// subtract the discount to produce the final premium.
        /// </summary>
        public Nullable<decimal> QH_DISCOUNT_AMT { get; set; }
        public Nullable<decimal> QH_FINAL_PREM { get; set; }

        /// <summary>
        /// Concrete List properties, unlike the IEnumerable sequences on INS_POLICY_HEAD, so items
        /// can be added in place. Each list is null until assigned.
        /// </summary>
        public  List<INS_HOME_QUOTE> INS_HOME_QUOTE { get; set; }
        public  List<INS_MOTOR_QUOTE> INS_MOTOR_QUOTE { get; set; }
        public  List<INS_TRAVEL_QUOTE> INS_TRAVEL_QUOTE { get; set; }
        public  List<INS_PA_QUOTE> INS_PA_QUOTE { get; set; }
        public bool HasShadow { get; set; }
        public Color BorderColor { get; set; }
        public string FormattedDate { get; set; }
        public string FormattedStartDate { get; set; }
        public string FormattedEndDate { get; set; }
    }
}
