/*
 * One payment log entry carrying a token, amount and status, with a reference to its
 * INS_POLICY_HEAD. That class's INS_PAYMENT_LOG sequence lists these entries back.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_PAYMENT_LOG
    {

        public int PL_SYS_ID { get; set; }
        public int PL_PH_SYS_ID { get; set; }
        public int PL_CLIENT_ID { get; set; }
        public string PL_TOKEN { get; set; }
        /// <summary>
        /// Non-nullable, so an unset value reads as DateTime.MinValue.
        /// </summary>
        public DateTime PL_CRTE_DATA { get; set; }
        public string PL_STATUS { get; set; }

        public INS_POLICY_HEAD INS_POLICY_HEAD { get; set; }
        public decimal? PL_AMOUNT { get; set; }
    }
}
