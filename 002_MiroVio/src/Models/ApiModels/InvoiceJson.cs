/*
 * Invoice request body. Only two of its properties are renamed for JSON through Newtonsoft
 * attributes.
 */
using Newtonsoft.Json;

namespace MiroVio.Models.ApiModels
{
    public class InvoiceJson
    {
        public string emailOrMobileNumber { get; set; }
        public string merchantKey { get; set; }
        public double amount { get; set; }
        public string orderCode { get; set; }
        public bool sendInvoice { get; set; }
        public string customerName { get; set; }
        public string customerEmail { get; set; }
        public string customerMobileNumber { get; set; }

        /// <summary>
        /// Written as total_amount in JSON. The lowercase properties above keep their own names.
        /// </summary>
        [JsonProperty("total_amount")]
        public double TotalAmount { get; set; }


        /// <summary>
        /// Written as description. The property still reads as Description in C#.
        /// </summary>
        [JsonProperty("description")]
        public string Description { get; set; }
    }
}
