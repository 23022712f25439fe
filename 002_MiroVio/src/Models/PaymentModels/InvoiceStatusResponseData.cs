/*
 * JsonProperty maps snake_case keys, plus the capitalised key Invoice, onto Pascal-case
 * properties.
 */
using Newtonsoft.Json;
using MiroVio.Models.ApiModels;

namespace MiroVio.Models.PaymentModels
{
    public class InvoiceStatusResponseData
    {
        [JsonProperty("response_code")]
        public string ResponseCode { get; set; }
        [JsonProperty("response_text")]
        public string ResponseText { get; set; }
        /// <summary>
        /// The JSON key is Invoice but the property is CreatedInvoice, so changing the attribute
        /// breaks how this field is read.
        /// </summary>
        [JsonProperty("Invoice")]
        public InvoiceJson CreatedInvoice { get; set; }
        [JsonProperty("actions")]
        public Actions Actions { get; set; }
        /// <summary>
        /// Typed as object, so any JSON value lands here; Newtonsoft yields a JObject for an object
        /// value.
        /// </summary>
        [JsonProperty("custom_data")]
        public object CustomData { get; set; }
        [JsonProperty("mode")]
        public string Mode { get; set; }
        [JsonProperty("status")]
        public string Status { get; set; }
    }
}
