/*
 * Motor policy data for renewal: agency code, holder contact, policy type and vehicle usage,
 * currency, vehicle value and details, excess and extra TPPD amount.
 */
namespace MiroVio.Models
{
    public class RenewMotorPremium
    {
        public int EP_SYS_ID { get; set; }
        public string EP_AGENCY_CODE { get; set; }
        public string EP_FULLNAME { get; set; }
        public string EP_PHONE { get; set; }
        public string EP_EMAIL { get; set; }
        public string EP_POL_TYPE { get; set; }
        public string EP_VEH_USAGE { get; set; }
        public string EP_CUR_CODE { get; set; }
        public string EP_CURRENCY { get; set; }
        public decimal? EP_VEHICLE_VALUE { get; set; }
        public int EP_NO_SEATS { get; set; }
        public string EP_VEH_REG_NO { get; set; }
        public string EP_CHASSIS { get; set; }
        public string EP_MAKE { get; set; }
        public string EP_YEAR_MANUF { get; set; }
        public string EP_CC { get; set; }
        public string EP_EXCESS { get; set; }
        public decimal? EP_EXTRA_TPPD_AMOUNT { get; set; }
        /// <summary>
        /// The end date is a string rather than a DateTime, so any parsing or formatting is left to
        /// the code that reads it.
        /// </summary>
        public string EP_END_DATE { get; set; }
    }
}
