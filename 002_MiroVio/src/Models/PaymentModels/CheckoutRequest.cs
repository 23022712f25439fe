/*
 * A checkout request carries a description, total, client reference, the callback, return and
 * cancellation URLs, merchant account and logo, and line items. Item is one line with a name,
 * quantity and unit price. TotalAmount is a separate value and is not computed from Items here.
 */
using System.Collections.Generic;

namespace MiroVio.Models.PaymentModels
{
    public class CheckoutRequest
    {
        public string Description { get; set; }
        public decimal? TotalAmount { get; set; }
        public string ClientReference { get; set; }
        public string CallbackUrl { get; set; }
        public string ReturnUrl { get; set; }
        public string CancellationUrl { get; set; }
        public string MerchantAccountNumber { get; set; }
        public string MerchantBusinessLogoUrl { get; set; }
        public List<Item> Items { get; set; }
    }

    public class Item
    {
        public string Name { get; set; }
        public int Quantity { get; set; }
        public decimal? UnitPrice { get; set; }
    }
}
