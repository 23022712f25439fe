/*
 * Response to an invoice request: order and payment codes, a pay token, a QR code URL and a total
 * discount.
 */
using System.Collections.Generic;

namespace MiroVio.Models.ApiModels
{
    public class InvoiceReturnJson
    {
        public double fullDiscountAmount { get; set; }
        public string payToken { get; set; }
        public string orderCode { get; set; }
        public string paymentCode { get; set; }
        public string description { get; set; }
        public string qrCodeUrl { get; set; }
        /// <summary>
        /// Declared as List&lt;object&gt;, so each discount entry stays untyped JSON after
        /// deserialization.
        /// </summary>
        public List<object> discounts { get; set; }
    }
}
