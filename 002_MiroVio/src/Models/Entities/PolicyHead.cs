/*
 * Holds one policy: product and risk codes, currency, dates, amounts, customer, branch and
 * delivery details. It also has one risk list per product kind and fields like PolicyButtonText
 * and FrameHasShadow. No code here sets any value, and none of the fields is derived from another.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace MiroVio.Models.Entities
{
    public class PolicyHead
    {
        public int? id { get; set; }
        public string prdCode { get; set; }
        public string rskCode { get; set; }
        public string prdName { get; set; }
        public string rskName { get; set; }
        public string curCode { get; set; }
        public decimal? curRate { get; set; }
        /// <summary>
        /// fromDate and toDate are non-nullable, so unset values are DateTime.MinValue. days is a
        /// separate nullable count, and nothing here computes it from these dates.
        /// </summary>
        public DateTime fromDate { get; set; }
        public DateTime toDate { get; set; }
        public int? days { get; set; } 
        /// <summary>
        /// si and prem are strings, while siFc and premFc are nullable decimals. The two forms are
        /// stored independently.
        /// </summary>
        public string si { get; set; }
        public decimal? siFc { get; set; }
        public string prem { get; set; }
        public decimal? extraPremFc { get; set; }
        public decimal? extraPremBc { get; set; }
        public decimal? premFc { get; set; }
        public string txtState { get; set; }
        public string polNo { get; set; }
        public string custName { get; set; }
        public DateTime? custDob { get; set; }
        public string custPhone { get; set; }
        public string custEmail { get; set; }
        public string custBrnch { get; set; }
        public string intName { get; set; }
        public string intEmail { get; set; }
        public string intPhone { get; set; }
        public string delivYn { get; set; }
        public string channel { get; set; }
        public string rcpt { get; set; }
        /// <summary>
        /// custId and the later clientId are both nullable ints and are set independently.
        /// </summary>
        public int? custId { get; set; }
        public string delivBrnch { get; set; }
        public string delivAdrs { get; set; }
        public string occupation { get; set; }
        public string address { get; set; }
        public string referal { get; set; }
        public string platform { get; set; }
        public string processedYn { get; set; }
        public int? clientId { get; set; }
        /// <summary>
        /// netPremium, discountAmount, deliveryAmount and roadSideAsstFee are nullable, so each may
        /// be null rather than 0.
        /// </summary>
        public decimal? netPremium { get; set; }
        public decimal? discountAmount { get; set; }
        public decimal? deliveryAmount { get; set; }
        public decimal? roadSideAsstFee { get; set; }
        /// <summary>
        /// One risk list per product kind. Each stays null unless assigned, so check it before
        /// enumerating.
        /// </summary>
        public IEnumerable<INS_MOTOR_RISK> insMotorRisk { get; set; }
        public IEnumerable<INS_TRAVEL_RISK> insTravelRisk { get; set; }
        public IEnumerable<INS_HOME_RISK> insHomeRisk { get; set; }
        public IEnumerable<INS_PA_RISK> insPaRisk { get; set; }
        /// <summary>
        /// From here on the fields hold status text, button text and image, formatted date strings
        /// and a shadow flag.
        /// </summary>
        public string PolicyStatus { get; set; }
        public string PolicyButtonText { get; set; }
        public string PolicyButtonImage { get; set; }
        /// <summary>
        /// RoadSideYN is a bool, while roadSideAsstFee holds an amount. Nothing here ties one to
        /// the other.
        /// </summary>
        public bool RoadSideYN { get; set; }
        public string FormattedStartDate { get; set; }
        public string FormattedEndDate { get; set; }
        public bool FrameHasShadow { get; set; }
    }
}
