/*
 * One travel quote line with destination, traveller count and occupation.
 * INS_QUOTE_HEADER.INS_TRAVEL_QUOTE lists these lines, and each points back through
 * INS_QUOTE_HEADER.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_TRAVEL_QUOTE
    {
        public int TQ_SYS_ID { get; set; }
        public string TQ_DESTINATION { get; set; }
        public int TQ_NO_TRAVELING { get; set; }
        public int TQ_QH_SYS_ID { get; set; }
        public string TQ_CRTE_BY { get; set; }
        /// <summary>
        /// Both dates are non-nullable, so unset values are DateTime.MinValue.
        /// </summary>
        public DateTime TQ_CRTE_DATE { get; set; }
        public string TQ_MOD_BY { get; set; }
        public DateTime TQ_MOD_DATE { get; set; }
        public string TQ_STATUS { get; set; }
        public string TQ_OCCUPATION { get; set; }
        public virtual INS_QUOTE_HEADER INS_QUOTE_HEADER { get; set; }
    }
}
