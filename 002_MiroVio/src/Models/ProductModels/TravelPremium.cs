/*
 * Travel insurance quote: traveller identity and passport, beneficiary, the INT_ contact, trip and
 * destination type, cover dates and traveller count. One dependant can be given in the DEP_ fields
 * or several in DEPENDENTS, and a second destination in the fields ending in 2 or several in
 * DESTINATIONS. LocalCache.TravelQuote holds one while it waits to be bought.
 */
using System;
using System.Collections.Generic;
using MiroVio.Models.Entities;

namespace MiroVio.Models.ProductModels
{
    public class TravelPremium
    {
        public int? QH_SYS_ID { get; set; }
        /// <summary>
        /// POL_ID is a string here, unlike the int? POL_ID in the other premium types.
        /// </summary>
        public string POL_ID { get; set; }
        public string POL_STATUS { get; set; }
        public string STATUS { get; set; }
        public string PLATFORM { get; set; }
        public string BRANCH { get; set; }
        public int? CLIENT_ID { get; set; }
        public string FULL_NAME { get; set; }
        public string PHONE { get; set; }
        public string EMAIL { get; set; }
        public string OCCUPATION { get; set; }
        public DateTime DOB { get; set; }
        /// <summary>
        /// AGE is stored next to DOB and is not derived from it in this class.
        /// </summary>
        public int AGE { get; set; }
        public string PASSPORT_NO { get; set; }
        public string ISSUING_COUNTRY { get; set; }
        public string CITIZENSHIP { get; set; }
        public string BENEFICIARY { get; set; }
        public string BENEFICIARY_CONTACT { get; set; }
        public string BENEFICIARY_RELATION { get; set; }
        public string INT_NAME { get; set; }
        public string INT_EMAIL { get; set; }
        public string INT_PHONE { get; set; }
        public string TRAVEL_TYPE { get; set; }
        public string DESTINATION_TYPE { get; set; }
        public string COUNTRY { get; set; }
        public string DES_ADDRESS { get; set; }
        public string DEST_PHONE { get; set; }
        public DateTime START_DATE { get; set; }
        public DateTime END_DATE { get; set; }
        /// <summary>
        /// A plain int that is separate from the DEPENDENTS count; nothing here keeps the two in
        /// step.
        /// </summary>
        public int NO_TRAVELLERS { get; set; }
        public string DEP_NAME { get; set; }
        public string DEP_PASSPORT { get; set; }
        public DateTime DEP_DOB { get; set; }
        public List<Dependent> DEPENDENTS { get; set; }
        public string DESTINATION_TYPE2 { get; set; }
        public string DEST_NAME2 { get; set; }
        public string DEST_ADDRESS2 { get; set; }
        public string DEST_PHONE2 { get; set; }
        public List<MultipleTrip> DESTINATIONS { get; set; }
    }
}
