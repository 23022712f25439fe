// Stands in for the insurer's billing: its wrapper around the Hubtel online checkout (api/hubtel/*), the payment log,
// policy confirmation, receipts and the delivery fee. A checkout made here opens a plain page on this server and is
// never paid by anything the app can reach: its status answers "pending" (state true, data null) until a test calls
// BackendServer.MarkCheckoutPaid. Confirmation then makes the policy active, numbers it and issues the receipt.

using System.Globalization;

namespace MiroVio.Backend;

public static class PaymentEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapGet("/api/delivery", () => Results.Json(Rates.DeliveryFee));
        portal.MapPost("/api/hubtel/Epaymentv2", CreateCheckout);
        portal.MapGet("/api/hubtel/response", CheckoutStatus);
        portal.MapPost("/api/payment/log", LogPayment);
        portal.MapPost("/api/policy/confirm/CONFIRMED/{id}", ConfirmPosted);
        portal.MapGet("/api/policy/receipt/{id}", Receipt);
        portal.MapPost("/api/hubtel/receipt", SendReceipt);
    }

    // POST api/hubtel/Epaymentv2  CheckoutRequest  ->  InvoiceResponse {state, data: {responseCode, status, data: {checkoutId, checkoutUrl}}}
    static async Task<IResult> CreateCheckout(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        var amount = b.Dec("TotalAmount") ?? 0m;
        if (amount <= 0)
        {
            return Results.Json(new { state = false, message = "The amount to pay must be more than zero.", data = (object)null });
        }
        lock (store.Gate)
        {
            var id = Guid.NewGuid().ToString("N");
            var checkout = new Checkout
            {
                Id = id,
                Url = $"{AuthEndpoints.BaseAddress(request)}hubtel/checkout/{id}",
                ClientReference = b.Str("ClientReference"),
                Description = b.Str("Description") ?? "Insurance premium",
                TotalAmount = Text.Money(amount),
            };
            store.Checkouts.Add(checkout);
            store.Log?.LogInformation("[gateway] checkout {Id} created for GHS {Amount}: {Url}", id, Text.Amount(checkout.TotalAmount), checkout.Url);
            return Results.Json(new
            {
                state = true,
                message = "",
                data = new
                {
                    responseCode = "0000",
                    status = "Success",
                    data = new
                    {
                        checkoutId = checkout.Id,
                        checkoutUrl = checkout.Url,
                    },
                },
            });
        }
    }

    // GET api/hubtel/response?transactionId=<checkoutId>  ->  RequestCatcher {state, data}: data null while pending
    static IResult CheckoutStatus(HttpRequest request, Store store)
    {
        var id = request.Query["transactionId"].ToString();
        lock (store.Gate)
        {
            var checkout = store.Checkouts.FirstOrDefault(c => c.Id == id);
            if (checkout == null)
            {
                return Results.Json(new { state = false, message = $"No checkout {id}.", data = (object)null });
            }
            if (!checkout.Paid)
            {
                return Results.Json(new { state = true, message = "The payment is pending.", data = (object)null });
            }
            var amount = checkout.PaidAmount ?? checkout.TotalAmount;
            var charges = Text.Money(amount * Rates.GatewayChargeRate);
            return Results.Json(new
            {
                state = true,
                message = "",
                data = new
                {
                    Id = checkout.StatusId,
                    AmountAfterCharges = amount - charges,
                    Amount = amount,
                    Charges = charges,
                    TransactionId = checkout.TransactionId,
                    ClientReference = checkout.ClientReference,
                    Description = "The payment has been approved and processed successfully.",
                    ExternalTransactionId = checkout.ExternalTransactionId,
                    ResponseCode = "0000",
                    Status = "Success",
                },
            });
        }
    }

    // POST api/payment/log  PaymentLogJson  ->  PaymentLogReturn {State, Message}; the policy becomes "W" (awaiting confirmation)
    static async Task<IResult> LogPayment(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        IResult Fail(string message)
        {
            return Results.Json(new { State = false, Message = message });
        }
        lock (store.Gate)
        {
            var checkout = store.Checkouts.FirstOrDefault(c => c.Id == b.Str("TOKEN"));
            if (checkout == null)
            {
                return Fail("The payment token is unknown.");
            }
            var policy = store.Policy(b.Int("POL_ID"));
            if (policy == null)
            {
                return Fail("The policy was not found.");
            }
            if (policy.PH_TXT_STATE == "E")
            {
                return Fail($"Policy {policy.PH_POL_NO} is already paid.");
            }
            var client = b.Int("CLIENT_ID");
            if (client.HasValue && client.Value != 0 && client.Value != policy.PH_CLIENT_ID)
            {
                return Fail("The policy belongs to another customer.");
            }
            var branch = b.Str("BRANCH");
            if (branch != null && !store.Lov.offices.Any(o => Text.Same(o.CODE, branch)))
            {
                return Fail($"There is no office {branch}.");
            }
            var extraText = b.Str("EXTRA_PREM");
            var extra = 0m;
            if (extraText != null && (!decimal.TryParse(extraText, NumberStyles.Number, CultureInfo.InvariantCulture, out extra) || extra < 0))
            {
                return Fail("The extra premium must be a positive amount.");
            }
            var delivery = b.Str("DELIV_YN") == "Y";
            var rate = policy.PH_CUR_RATE ?? 1m;
            var extraBc = Text.Money(extra * rate);
            var fee = delivery ? Rates.DeliveryFee : 0m;

            policy.PH_TXT_STATE = "W";
            policy.PH_DELIV_YN = delivery ? "Y" : "N";
            policy.PH_DELIV_ADRS = delivery ? b.Str("ADDRESS") : null;
            policy.PH_DELIV_BRNCH = delivery ? null : branch;
            policy.PH_REFERAL = b.Str("REFERRAL");
            policy.PH_EXTRA_PREM_BC = extraBc;
            policy.PH_DELIV_FEE = fee;
            policy.PH_PAYMENT_MODE = b.Str("PAYMENT_MODE") ?? "HUBTEL";
            policy.AmountDueGhs = policy.NetPremBc + extraBc + fee;
            policy.TOTAL_PREM = Text.Amount((policy.PH_PREM ?? 0m) + extra);
            policy.PH_MOD_DATE = DateTime.Now;
            policy.INS_PAYMENT_LOG.Add(new PaymentLog
            {
                PL_SYS_ID = store.Next("payment-log"),
                PL_PH_SYS_ID = policy.PH_SYS_ID.Value,
                PL_CLIENT_ID = policy.PH_CLIENT_ID ?? 0,
                PL_TOKEN = checkout.Id,
                PL_CRTE_DATA = DateTime.Now,
                PL_STATUS = "PENDING",
                PL_AMOUNT = policy.AmountDueGhs,
            });
            return Results.Json(new { State = true, Message = $"GHS {Text.Amount(policy.AmountDueGhs)} is due for policy {policy.PH_SYS_ID}." });
        }
    }

    // POST api/policy/confirm/CONFIRMED/{id}  ConfirmPayJson  ->  ConfirmPay {state, message, PH_POL_NO}
    static async Task<IResult> ConfirmPosted(HttpRequest request, Store store, string id)
    {
        var b = await Body.ReadAsync(request);
        return Confirm(request, store, id, b.Str("paymentMode"), b.Str("email"));
    }

    static IResult Confirm(HttpRequest request, Store store, string id, string paymentMode, string email)
    {
        IResult Answer(bool state, string message, string number)
        {
            return Results.Json(new { state, message, PH_POL_NO = number });
        }
        lock (store.Gate)
        {
            var policy = int.TryParse(id, out var number) ? store.Policy(number) : null;
            if (policy == null)
            {
                return Answer(false, $"Policy {id} was not found.", null);
            }
            if (policy.PH_TXT_STATE == "E" || policy.PH_TXT_STATE == "L")
            {
                return Answer(true, "The policy is already confirmed.", policy.PH_POL_NO);
            }
            var checkout = store.CheckoutFor(policy);
            if (checkout == null || !checkout.Paid)
            {
                return Answer(false, "We have not received payment for this policy yet.", null);
            }
            if ((checkout.PaidAmount ?? 0m) < policy.AmountDueGhs)
            {
                return Answer(false, $"GHS {Text.Amount(checkout.PaidAmount)} was paid but GHS {Text.Amount(policy.AmountDueGhs)} is due.", null);
            }
            var now = DateTime.Now;
            policy.PH_TXT_STATE = "E";
            policy.PH_STATUS = "A";
            policy.PH_POL_NO = $"{policy.PH_PRD_CODE}/{policy.Branch ?? "EPORT"}/{now:yyyy}/{store.Next("policy-number"):D6}";
            policy.PH_PAYMENT_MODE = paymentMode ?? policy.PH_PAYMENT_MODE ?? "HUBTEL";
            policy.PaidAt = checkout.PaidAt ?? now;
            policy.ReceiptNo = $"RCT/{now:yyyy}/{store.Next("receipt"):D6}";
            policy.PH_MOD_DATE = now;
            foreach (var log in policy.INS_PAYMENT_LOG.Where(l => l.PL_TOKEN == checkout.Id))
            {
                log.PL_STATUS = "PAID";
            }
            foreach (var risk in policy.INS_MOTOR_RISK)
            {
                risk.MR_STATUS = "A";
            }
            var seller = policy.SellerUuid.HasValue ? store.FindUser(policy.SellerUuid.Value) : null;
            store.Billing.Add(new BillingRecord
            {
                BR_SYS_ID = store.Next("billing"),
                BR_POL_NO = policy.PH_POL_NO,
                BR_PREM = checkout.PaidAmount,
                BR_SI = policy.PH_SI,
                BR_CLIENT_ID = policy.PH_CLIENT_ID,
                BR_PRD_CODE = policy.PH_PRD_CODE,
                BR_PRD_NAME = policy.PH_PRD_NAME,
                BR_CVR_CODE = policy.PH_RSK_CODE,
                BR_CVR_NAME = policy.PH_RSK_NAME,
                BR_CRTE_DATE = now,
                BR_CRTE_BY = policy.PH_CRTE_BY,
                BR_STATUS = "A",
                BR_CUST_NAME = policy.PH_CUST_NAME,
                BR_CUST_DOB = policy.PH_CUST_DOB,
                BR_CUST_PHONE = policy.PH_CUST_PHONE,
                BR_CUST_EMAIL = policy.PH_CUST_EMAIL,
                BR_CHANNEL = policy.Channel,
                BR_INT_NAME = seller?.FullName ?? policy.PH_INT_NAME,
                BR_INT_EMAIL = seller?.Email ?? policy.PH_INT_EMAIL,
                BR_INT_PHONE = seller?.Phone ?? policy.PH_INT_PHONE,
                PolicyId = policy.PH_SYS_ID.Value,
                ReceiptNo = policy.ReceiptNo,
            });
            var to = email ?? policy.PH_CUST_EMAIL;
            var documents = $"{AuthEndpoints.BaseAddress(request)}eportalbackend/PolicySchedule";
            var text = $"Dear {policy.PH_CUST_NAME}, your {policy.PH_PRD_NAME} policy {policy.PH_POL_NO} is in force from "
                + $"{Text.Day(policy.PH_FROM_DATE)} to {Text.Day(policy.PH_TO_DATE)}. Receipt {policy.ReceiptNo} for GHS {Text.Amount(checkout.PaidAmount)}: "
                + $"{documents}/Receipt/{policy.PH_SYS_ID}";
            if (to != null)
            {
                store.Email(to, $"Your policy {policy.PH_POL_NO}", text);
            }
            else
            {
                store.Sms(policy.PH_CUST_PHONE, text);
            }
            return Answer(true, "Your policy has been confirmed.", policy.PH_POL_NO);
        }
    }

    // GET api/policy/receipt/{id}  ->  ReceiptResponse {state, message, receipt}
    static IResult Receipt(Store store, string id)
    {
        lock (store.Gate)
        {
            var policy = int.TryParse(id, out var number) ? store.Policy(number) : null;
            if (policy?.ReceiptNo == null)
            {
                return Results.Json(new { state = false, message = "There is no receipt: the policy is not paid.", receipt = (string)null });
            }
            return Results.Json(new { state = true, message = "", receipt = policy.ReceiptNo });
        }
    }

    // POST api/hubtel/receipt  ReceiptJson {phone, message}  ->  ReceiptResponse {state, message}; the text goes out by SMS
    static async Task<IResult> SendReceipt(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        var phone = Text.Phone(b.Str("phone"));
        var text = b.Str("message");
        if (phone == null || text == null)
        {
            return Results.Json(new { state = false, message = "A phone number and a message are needed.", receipt = (string)null });
        }
        lock (store.Gate)
        {
            store.Sms(phone, text);
        }
        return Results.Json(new { state = true, message = "The receipt has been sent.", receipt = (string)null });
    }
}
