// Stands in for the pages a browser opens on the insurer's side: policy schedules, the motor certificate and the
// receipt of stored policies (eportalbackend/PolicySchedule/*/{PH_SYS_ID}); the e-mail confirmation link; and the
// Hubtel hosted checkout page (hubtel/checkout/{id}), which only shows what is owed: nothing here takes a payment.

using System.Text;

namespace MiroVio.Backend;

/// <summary>
/// Serves HTML pages built by Page, which wraps a body in a small styled document with the given
/// status code. Table turns label/value pairs into rows, drops any whose value is null or prints as
/// empty, and escapes both parts through Text.Html. Every handler reads the Store inside lock
/// (store.Gate). Schedules and the certificate parse the id as a number and require the policy's
/// product code to start with the expected letter, so a travel policy's id under MotorSchedule
/// gives 404. The certificate answers 409 unless the state is E or L, and the receipt answers 409
/// until a billing record exists. ConfirmEmail clears the stored code, so each link works once.
/// </summary>
public static class Pages
{
    public static void Map(WebApplication app, RouteGroupBuilder auth, RouteGroupBuilder portal)
    {
        portal.MapGet("/PolicySchedule/MotorSchedule/{id}", (Store s, string id) => Schedule(s, id, "M", "Motor Insurance Schedule"));
        portal.MapGet("/PolicySchedule/HomeOwnersSchedule/{id}", (Store s, string id) => Schedule(s, id, "H", "Home Owners Insurance Schedule"));
        portal.MapGet("/PolicySchedule/TravelSchedule/{id}", (Store s, string id) => Schedule(s, id, "T", "Travel Insurance Schedule"));
        portal.MapGet("/PolicySchedule/PersonalAccidentSchedule/{id}", (Store s, string id) => Schedule(s, id, "P", "Personal Accident Insurance Schedule"));
        portal.MapGet("/PolicySchedule/MotorCertificate/{id}", Certificate);
        portal.MapGet("/PolicySchedule/Receipt/{id}", Receipt);
        auth.MapGet("/api/account/confirmemail", ConfirmEmail);
        app.MapGet("/hubtel/checkout/{id}", CheckoutPage);
    }

    static IResult Page(string title, string body, int status = 200)
    {
        var html = $"<!DOCTYPE html>\n<html><head><meta charset=\"utf-8\"><title>{Text.Html(title)}</title>"
            + "<style>body{font-family:sans-serif;margin:2em}table{border-collapse:collapse}td,th{border:1px solid #999;padding:4px 8px;text-align:left}"
            + ".note{color:#a00}</style></head>\n<body>\n<h1>" + Text.Html(title) + "</h1>\n" + body + "\n</body></html>\n";
        return Results.Content(html, "text/html; charset=utf-8", Encoding.UTF8, status);
    }

    static string Table(IEnumerable<(string Label, object Value)> rows)
    {
        var sb = new StringBuilder("<table>\n");
        foreach (var (label, value) in rows)
        {
            if (value != null && value.ToString() != "")
            {
                sb.Append("<tr><th>").Append(Text.Html(label)).Append("</th><td>").Append(Text.Html(value)).Append("</td></tr>\n");
            }
        }
        return sb.Append("</table>\n").ToString();
    }

    static PolicyHead Find(Store store, string id)
    {
        return int.TryParse(id, out var number) ? store.Policy(number) : null;
    }

    static string State(PolicyHead policy)
    {
        return policy.PH_TXT_STATE switch
        {
            "E" => "In force",
            "L" => "Expired",
            "W" => "Awaiting payment confirmation",
            _ => "Not paid",
        };
    }

    static IResult Schedule(Store store, string id, string productLetter, string title)
    {
        lock (store.Gate)
        {
            var policy = Find(store, id);
            if (policy == null || !policy.PH_PRD_CODE.StartsWith(productLetter))
            {
                return Page("Not found", $"<p>There is no such policy ({Text.Html(id)}).</p>", 404);
            }
            var rows = new List<(string, object)>
            {
                ("Policy number", policy.PH_POL_NO ?? "(issued when the premium is paid)"),
                ("Status", State(policy)),
                ("Product", policy.PH_PRD_NAME),
                ("Cover", policy.PH_RSK_NAME),
                ("Policy holder", policy.PH_CUST_NAME),
                ("Phone", policy.PH_CUST_PHONE),
                ("E-mail", policy.PH_CUST_EMAIL),
                ("Address", policy.PH_ADDRESS),
                ("Period", $"{Text.Day(policy.PH_FROM_DATE)} to {Text.Day(policy.PH_TO_DATE)} ({policy.PH_DAYS} days)"),
                ("Currency", policy.PH_CUR_CODE),
                ("Sum insured", Text.Amount(policy.PH_SI)),
                ("Premium before discount", Text.Amount(policy.ActualPrem)),
                ("Online discount", Text.Amount(policy.PH_DISCOUNT_AMT)),
                ("Premium payable", Text.Amount(policy.PH_PREM)),
                ("Extra premium (GHS)", policy.PH_EXTRA_PREM_BC > 0 ? Text.Amount(policy.PH_EXTRA_PREM_BC) : null),
                ("Intermediary", policy.PH_INT_NAME),
            };
            foreach (var m in policy.INS_MOTOR_RISK)
            {
                rows.Add(("Registration number", m.MR_REG_NO));
                rows.Add(("Make / model", $"{m.MR_MAKE} {m.MR_MODEL}".Trim()));
                rows.Add(("Chassis number", m.MR_CHASSIS_NO));
                rows.Add(("Year of manufacture", m.MR_MANUF_YEAR));
                rows.Add(("Engine capacity", Lov.Name(store.Lov.cubicCapacities, m.MR_CC) ?? m.MR_CC));
                rows.Add(("Seats", m.MR_NO_SEATS));
                rows.Add(("Third party property damage limit (GHS)", Text.Amount(m.MR_TOTAL_TPPD)));
                rows.Add(("Excess buy-back", m.MR_BUY_BCK == "Y" ? "Yes" : "No"));
            }
            foreach (var h in policy.INS_HOME_RISK)
            {
                rows.Add(("Building", Text.Amount(h.HR_BUILD_VAL)));
                rows.Add(("Contents", Text.Amount(h.HR_CONTENT_VAL)));
                rows.Add(("Public liability", Text.Amount(h.HR_PUB_LIAB_VAL)));
                rows.Add(("Loss of rent", Text.Amount(h.HR_RENT_VAL)));
                rows.Add(("Personal accident", Text.Amount(h.HR_PERS_ACDNT_VAL)));
                rows.Add(("Location", h.HR_BUILDING_LOCATION));
            }
            foreach (var t in policy.INS_TRAVEL_RISK)
            {
                rows.Add(("Destination", t.TR_DESTINATION));
                rows.Add(("Passport", t.TR_PASSPORT_NO));
                rows.Add(("Travellers", t.TR_TRAVELLERS));
                rows.Add(("Dependents", t.TR_ADD_PERSONS_INSURED));
                rows.Add(("Beneficiary", t.TR_BENEFICIARY == null ? null : $"{t.TR_BENEFICIARY} ({t.TR_BENEFICIARY_RELATION})"));
            }
            foreach (var a in policy.INS_PA_RISK)
            {
                rows.Add(("Nature of work", Lov.Name(store.Lov.workNatures, a.PR_WORK_NATURE) ?? a.PR_WORK_NATURE));
            }
            var body = Table(rows) + "<h2>Premium</h2>\n<ul>\n"
                + string.Concat(policy.Breakdown.Select(line => $"<li>{Text.Html(line)}</li>\n")) + "</ul>\n";
            if (policy.PH_TXT_STATE != "E" && policy.PH_TXT_STATE != "L")
            {
                body = "<p class=\"note\">This policy is not in force until its premium is paid.</p>\n" + body;
            }
            return Page(title, body);
        }
    }

    static IResult Certificate(Store store, string id)
    {
        lock (store.Gate)
        {
            var policy = Find(store, id);
            if (policy == null || !policy.PH_PRD_CODE.StartsWith("M"))
            {
                return Page("Not found", $"<p>There is no such motor policy ({Text.Html(id)}).</p>", 404);
            }
            if (policy.PH_TXT_STATE != "E" && policy.PH_TXT_STATE != "L")
            {
                return Page("Certificate not issued", "<p>The certificate of motor insurance is issued once the premium is paid.</p>", 409);
            }
            var m = policy.INS_MOTOR_RISK.FirstOrDefault() ?? new MotorRisk();
            return Page("Certificate of Motor Insurance", Table(new List<(string, object)>
            {
                ("Certificate number", $"CERT/{policy.PH_POL_NO}"),
                ("Policy number", policy.PH_POL_NO),
                ("Status", State(policy)),
                ("Policy holder", policy.PH_CUST_NAME),
                ("Registration number", m.MR_REG_NO),
                ("Make / model", $"{m.MR_MAKE} {m.MR_MODEL}".Trim()),
                ("Chassis number", m.MR_CHASSIS_NO),
                ("Use", policy.PH_RSK_NAME),
                ("Cover", policy.PH_PRD_NAME),
                ("Seats", m.MR_NO_SEATS),
                ("Effective", Text.Day(policy.PH_FROM_DATE)),
                ("Expires", Text.Day(policy.PH_TO_DATE)),
            }) + "<p>Issued under the Motor Vehicles (Third Party Insurance) Act.</p>");
        }
    }

    static IResult Receipt(Store store, string id)
    {
        lock (store.Gate)
        {
            var policy = Find(store, id);
            if (policy == null)
            {
                return Page("Not found", $"<p>There is no such policy ({Text.Html(id)}).</p>", 404);
            }
            var record = store.Billing.FirstOrDefault(r => r.PolicyId == policy.PH_SYS_ID);
            if (record == null)
            {
                return Page("No receipt", "<p>A receipt is issued once the premium is paid.</p>", 409);
            }
            return Page("Premium Receipt", Table(new List<(string, object)>
            {
                ("Receipt number", record.ReceiptNo),
                ("Date", Text.Day(policy.PaidAt)),
                ("Received from", policy.PH_CUST_NAME),
                ("Policy number", policy.PH_POL_NO),
                ("Product", policy.PH_PRD_NAME),
                ("Premium", $"{policy.PH_CUR_CODE} {Text.Amount(policy.PH_PREM)}"),
                ("Extra premium", policy.PH_EXTRA_PREM_BC > 0 ? $"GHS {Text.Amount(policy.PH_EXTRA_PREM_BC)}" : null),
                ("Delivery", policy.PH_DELIV_FEE > 0 ? $"GHS {Text.Amount(policy.PH_DELIV_FEE)}" : null),
                ("Amount paid", $"GHS {Text.Amount(record.BR_PREM)}"),
                ("Payment mode", policy.PH_PAYMENT_MODE),
            }));
        }
    }

    static IResult ConfirmEmail(HttpRequest request, Store store)
    {
        var userId = request.Query["userId"].ToString();
        var code = request.Query["code"].ToString();
        lock (store.Gate)
        {
            var user = store.Users.FirstOrDefault(u => u.Id == userId);
            if (user == null || string.IsNullOrEmpty(code) || user.EmailCode != code)
            {
                return Page("Link not valid", "<p>This confirmation link is not valid. Ask the app to send a new one.</p>", 400);
            }
            user.EmailConfirmed = true;
            user.EmailCode = null;
            return Page("E-mail confirmed", $"<p>Thank you {Text.Html(user.FirstName)}, your e-mail address {Text.Html(user.Email)} is confirmed.</p>");
        }
    }

    static IResult CheckoutPage(Store store, string id)
    {
        lock (store.Gate)
        {
            var checkout = store.Checkouts.FirstOrDefault(c => c.Id == id);
            if (checkout == null)
            {
                return Page("Checkout not found", "<p>There is no such checkout.</p>", 404);
            }
            var amount = checkout.TotalAmount;
            var body = Table(new List<(string, object)>
            {
                ("Merchant", "SOLRALIX Insurance"),
                ("Description", checkout.Description),
                ("Reference", checkout.ClientReference),
                ("Amount", $"GHS {Text.Amount(amount)}"),
                ("Status", checkout.Paid ? $"Paid on {checkout.PaidAt:dd/MM/yyyy HH:mm}" : "Pending"),
            });
            body += "<p>This is the stand-in for the payment gateway's checkout page: it takes no payment. "
                + "Return to the app and confirm once the payment is made.</p>";
            return Page("Checkout", body);
        }
    }
}
