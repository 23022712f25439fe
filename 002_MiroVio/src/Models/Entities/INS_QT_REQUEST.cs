/*
 * Simple request record with contact fields, a nullable date, nullable amounts and a status text.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_QT_REQUEST
    {
        public int SYS_ID { get; set; }
        public string FULL_NAME { get; set; }

        public string CONTACT_NO { get; set; }

        public string EMAIL { get; set; }

        public DateTime? REQ_DATE { get; set; }

        public string REQ_DETAILS { get; set; }

        public decimal? SUM_ASSURED { get; set; }

        /// <summary>
        /// A nullable decimal, so fractional values such as 1.5 can be stored.
        /// </summary>
        public decimal? DURATION_WKS { get; set; }

        public string REQ_STATUS { get; set; }

        public string PROD_NAME { get; set; }
    }
}
