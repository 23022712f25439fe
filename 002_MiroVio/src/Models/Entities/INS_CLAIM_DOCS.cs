/*
 * Describes one document. Lists of these fill CLAIMS.INS_CLAIM_DOCS, and the key ICD_CLM_SYS_ID is
 * a nullable int, so a document can exist without a claim key.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_CLAIM_DOCS
    {
        public int ICD_SYS_ID { get; set; }
        public Nullable<int> ICD_CLM_SYS_ID { get; set; }
        public string ICD_FILE_NAME { get; set; }
        /// <summary>
        /// A nullable int, so the size it can hold tops out at int.MaxValue.
        /// </summary>
        public Nullable<int> ICD_FILE_SIZE { get; set; }
        public string ICD_PATH { get; set; }
        public Nullable<DateTime> ICD_CRTE_DATE { get; set; }
        public Nullable<DateTime> ICD_MOD_DATE { get; set; }
        public string ICD_STATUS { get; set; }
        public string ICD_SYS_PATH { get; set; }
        public string ICD_MIME_TYPE { get; set; }
    }
}
