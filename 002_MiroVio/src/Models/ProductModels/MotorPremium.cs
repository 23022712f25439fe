/*
 * Motor insurance quote: proposer contact and identity, product, risk type and currency, vehicle
 * value and cover dates, vehicle description and registration, buy-back excess and an optional
 * extra TTPD amount. LocalCache.MotorQuote holds one such quote while it waits to be bought.
 */
using System;

namespace MiroVio.Models.ProductModels
{
    public class MotorPremium
    {
        public int? QH_SYS_ID { get; set; }
        public string STATUS { get; set; }
        public string PLATFORM { get; set; }
        public int? CLIENT_ID { get; set; }
        public int? POL_ID { get; set; }
        public string FULL_NAME { get; set; }
        public string PHONE_NO { get; set; }
        public string EMAIL { get; set; }
        public string ADDRESS { get; set; }
        public string OCCUPATION { get; set; }
        /// <summary>
        /// DOB is nullable, unlike START_DATE and END_DATE, which are plain DateTime and hold
        /// DateTime.MinValue when unset.
        /// </summary>
        public DateTime? DOB { get; set; }
        public string ID_TYPE { get; set; }
        public string ID { get; set; }
        public string PRODUCT { get; set; }
        public string RISK_TYPE { get; set; }
        public string CURRENCY { get; set; }
        public decimal VEHICAL_VAL { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
        public string CUBIC_CAPCITY { get; set; }
        /// <summary>
        /// SEATING_CAPACITY is a plain int, so an unfilled value is 0, not null.
        /// </summary>
        public int SEATING_CAPACITY { get; set; }
        public string YEAR_MANUFACTURE { get; set; }
        public string REGISTRATION_YEAR { get; set; }
        public string REGISTRATION_NUMBER { get; set; }
        public string VEHICLE_MAKE { get; set; }
        public string VEHICLE_MODEL { get; set; }
        public string BODY_TYPE { get; set; }
        public string CHASIS_NO { get; set; }
        public string BUY_BACK_EXCESS { get; set; }
        public string ADDITIONAL_TTPD_YN { get; set; }
        public decimal? ADDITIONAL_TTPD { get; set; }
        public string COVER_NOTE { get; set; }
        public string STICKER_NO { get; set; }
    }
}
