/*
 * One home quote line. Its amounts are non-nullable decimals, so missing values read as 0. Its
 * INS_QUOTE_HEADER property points back to the header whose INS_HOME_QUOTE list holds it.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_HOME_QUOTE
    {
        public int HQ_SYS_ID { get; set; }

        public int HQ_QH_SYS_ID { get; set; }

        public decimal HQ_BUILD_VAL { get; set; }

        public decimal HQ_CONTENT_VAL { get; set; }

        public decimal HQ_PUB_LIAB_VAL { get; set; }

        public decimal HQ_PERS_ACDNT_VAL { get; set; }

        public decimal HQ_RENT_VAL { get; set; }

        public string HQ_STATUS { get; set; }

        public DateTime HQ_CRTE_DATE { get; set; }

        public string HQ_CRTE_BY { get; set; }
 
        public string HQ_MOD_BY { get; set; }

        /// <summary>
        /// Non-nullable, unlike the dates in INS_HOME_RISK, so an unset value is DateTime.MinValue.
        /// </summary>
        public DateTime HQ_MOD_DATE { get; set; }

        public INS_QUOTE_HEADER INS_QUOTE_HEADER { get; set; }
    }
}
