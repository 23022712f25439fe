/*
 * Travel risk details for one policy, listed in INS_POLICY_HEAD.INS_TRAVEL_RISK. Unlike the home,
 * motor and PA risk types, its policy key TR_PH_SYS_ID is nullable.
 */
using Newtonsoft.Json;
using System;

namespace MiroVio.Models.Entities
{
    public class INS_TRAVEL_RISK
    {
        public int TR_SYS_ID { get; set; }

        public string TR_DESTINATION { get; set; }

        /// <summary>
        /// A nullable count, while INS_TRAVEL_QUOTE.TQ_NO_TRAVELING is a plain int, so copying a
        /// value across needs a default for null.
        /// </summary>
        public int? TR_TRAVELLERS { get; set; }

        public string TR_DES_PHONE { get; set; }

        public string TR_DES_ADDRESS { get; set; }

        public string TR_PASSPORT_NO { get; set; }

        public string TR_OCCUPATION { get; set; }

        public string TR_ISSUING_COUNTRY { get; set; }

        public string TR_CITIZENSHIP { get; set; }

        public string TR_BENEFICIARY { get; set; }

        public string TR_BENEFICIARY_RELATION { get; set; }

        public string TR_BENEFICIARY_CONTACT { get; set; }

        /// <summary>
        /// A single string, not a collection of persons.
        /// </summary>
        public string TR_ADD_PERSONS_INSURED { get; set; }

        public int? TR_PH_SYS_ID { get; set; }

        public string TR_CRTE_BY { get; set; }

        public DateTime? TR_CRTE_DATE { get; set; }

        public string TR_MOD_BY { get; set; }

        public DateTime? TR_MOD_DATE { get; set; }

        public DateTime? TR_DOB { get; set; }

        public string TR_STATUS { get; set; }
    }
}
