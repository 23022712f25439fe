/*
 * JsonProperty maps camelCase keys onto these properties. ResponseCode is object, so it accepts
 * either a number or a string.
 */
using Newtonsoft.Json;

namespace MiroVio.Models.PaymentModels
{
    public class InvoiceResponseDatav2
    {
        [JsonProperty("responseCode")]
        public object ResponseCode { get; set; }

        [JsonProperty("status")]
        public string Status { get; set; }

        [JsonProperty("data")]
        public Data Data { get; set; }
    }
}
