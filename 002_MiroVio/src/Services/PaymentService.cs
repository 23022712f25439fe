/*
 * Wraps the payment calls to the server: logging a payment, confirming a policy, sending and
 * fetching receipts, creating a card payment invoice and polling its status, reading the delivery
 * charge, and looking up a RequestCatcher by transaction id. Each method makes one REST call and
 * returns its result. All except GetDeliveryAmt turn an exception into a reply with a false state,
 * while GetDeliveryAmt rethrows. No method reads or writes shared state, so the methods can be
 * called in any order.
 */
using System;
using System.Threading.Tasks;
using MiroVio.Models.ApiModels;
using MiroVio.Models.PaymentModels;
using MiroVio.Plugin.RestClient;

namespace MiroVio.Services
{
    public class PaymentService
    {
        /// <summary>
        /// This field holds a value only on the object it is set on. Instance returns a new object
        /// on every read, so a value stored through one read of Instance is gone on the next.
        /// </summary>
        public string TransactionId;
        public static PaymentService Instance => new PaymentService();

        public async Task<PaymentLogReturn> LogPayment(PaymentLogJson paylog)
        {
            try
            {
                var result = await RestClient<PaymentLogJson, PaymentLogReturn>.PostAsync(APIs.PaymentLogUrl, paylog);
                return result;
            }
            catch (Exception e)
            {
                var m = e.Message;
                // The failure reply carries the exception's message text, so the caller can show
                // why logging failed.
                return new PaymentLogReturn { State = false, Message = e.Message };
            }
        }

        public async Task<PolicyConfirmReturnJson> Confirm(string polId, ConfirmPayJson json)
        {
            try
            {
                // polId is appended with no separator. For example, ConfirmUrl followed by "482"
                // makes the URL end in ...482, so ConfirmUrl must already end where the id
                // belongs.
                var result = await RestClient<ConfirmPayJson, PolicyConfirmReturnJson>.PostAsync(APIs.ConfirmUrl + polId, json);
                return result;
            }
            catch (Exception e)
            {
                var m = e.Message;
                return new PolicyConfirmReturnJson { state = false, message = e.Message };
            }
        }

        public async Task<ReceiptResponse> SendReceipt(ReceiptJson receipt)
        {
            try
            {
                var result = await RestClient<ReceiptJson, ReceiptResponse>.PostAsync(APIs.Receipt, receipt);
                return result;
            }
            catch (Exception)
            {
                var result = new ReceiptResponse { state = false };

                return result;
            }
        }

		public async Task<InvoiceResponse<InvoiceResponseDatav2>> SendEPaymentInvoicev2(CheckoutRequest json)
		{
			try
			{
				var result = await RestClient<CheckoutRequest, InvoiceResponse<InvoiceResponseDatav2>>.PostAsync(APIs.CardPaymentV2Url, json);
				return result;
			}
			catch (Exception)
			{
				var result = new InvoiceResponse<InvoiceResponseDatav2> { state = false };

				return result;
			}
		}

        public async Task<InvoiceStatusResponse<InvoiceStatusResponseData>> GetEPaymentInvoiceStatus(string token, string user, int policy)
        {
            try
            {
                // Both text values are escaped so spaces or ampersands can't break the query. For
                // example, user "a b&c" becomes a%20b%26c, and the int policy is appended as
                // digits.
                var result = await RestClient<string, InvoiceStatusResponse<InvoiceStatusResponseData>>
                    .GetSingleAsync(APIs.CardPaymentStatus + "?token=" + Uri.EscapeDataString(token) + "&user=" + Uri.EscapeDataString(user) + "&policy=" + policy);
                return result;
            }
            catch (Exception)
            {
                var result = new InvoiceStatusResponse<InvoiceStatusResponseData> { state = false };

                return result;
            }
        }

        public async Task<decimal> GetDeliveryAmt(string xx)
        {
            try
            {
                var result = await RestClient<string, decimal>.GetSingleAsync(APIs.GetDelivderyCharge);

                return result;
            }
            catch (Exception)
            {
                // Unlike the other methods here, a failure is rethrown to the caller with its
                // stack trace kept, not turned into a reply.
                throw;
            }
        }

        public async Task<ReceiptResponse> GetReceipt(string polId)
        {
            try
            {
                var result = await RestClient<string, ReceiptResponse>.GetSingleAsync(APIs.ReceiptUrl + polId);
                return result;
            }
            catch (Exception)
            {
                var result = new ReceiptResponse { state = false };

                return result;
            }
        }

        public async Task<RequestCatcher> GetRCResponse(string transId)
        {
            try
            {
                var result = await RestClient<int, RequestCatcher>.GetSingleAsync(APIs.RequestCatcherUrl + "?transactionId=" + transId);
                return result;
            }
            catch (Exception)
            {
                // The failure reply has null data, so callers must check state before reading
                // data.
                return new RequestCatcher { state = false, data = null };
            }
        }
    }
}
