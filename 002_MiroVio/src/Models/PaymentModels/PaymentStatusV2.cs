/*
 * Payment status record with nullable amounts and text identifiers.
 */
namespace MiroVio.Models.PaymentModels
{
    public class PaymentStatusV2
    {
        public int Id { get; set; }
        /// <summary>
        /// Stored as given; the type does not compute it from Amount and Charges, so all three must
        /// be set consistently.
        /// </summary>
        public decimal? AmountAfterCharges { get; set; }
        public decimal? Amount { get; set; }
        public decimal? Charges { get; set; }
        public string TransactionId { get; set; }
        public string ClientReference { get; set; }
        public string Description { get; set; }
        public string ExternalTransactionId { get; set; }
        public string ResponseCode { get; set; }
        public string Status { get; set; }
    }
}
