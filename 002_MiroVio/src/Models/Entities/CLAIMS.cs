/*
 * Holds one claim record as data fields plus a list of INS_CLAIM_DOCS entries. It ends with
 * FormattedDate, HasShadow and BorderColor, which use Xamarin.Forms types and which nothing in
 * this class fills, so presentation state travels on the same object.
 */
using Newtonsoft.Json;
using System;
using Xamarin.Forms;
using System.Collections.Generic;

namespace MiroVio.Models.Entities
{
    public class CLAIMS
    {
        public int SYS_ID { get; set; }

        public string PERSON_NAME { get; set; }

        public string CLAIM_STATUS { get; set; }

        public string PERSON_EMAIL { get; set; }

        public string PERSON_TEL { get; set; }

        public string PRODUCT_CODE { get; set; }

        public string SUB_PROD_CODE { get; set; }

        public string POLH_CUST_CODE { get; set; }

        public string VEH_REG_NO { get; set; }

        /// <summary>
        /// Non-nullable, so an unset value is DateTime.MinValue rather than null.
        /// </summary>
        public DateTime CLAIM_DATE { get; set; }

        public string PRODUCT_NAME { get; set; }

        public string SUB_PROD_NAME { get; set; }

        public string POL_NO { get; set; }

        public string CLM_DESC { get; set; }

        public string CLIENT_ID { get; set; }

        public string PROC_STATUS { get; set; }

        public string PLATFORM { get; set; }

        /// <summary>
        /// Virtual list of attached document records. It is null until assigned, so check it before
        /// enumerating.
        /// </summary>
        public virtual List<INS_CLAIM_DOCS> INS_CLAIM_DOCS { get; set; }

        public string FormattedDate { get; set; }

        public bool HasShadow { get; set; }

        /// <summary>
        /// A Xamarin.Forms Color struct, which holds default(Color) until something sets it.
        /// </summary>
        public Color BorderColor { get; set; }
    }
}
