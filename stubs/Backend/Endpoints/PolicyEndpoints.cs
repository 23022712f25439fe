// Stands in for the insurer's policy administration: the customer's and all policies (INS_POLICY_HEAD, with the
// state the app routes on: P unpaid, W awaiting confirmation, E in force, L expired), payment history, the renewal
// look-up by vehicle registration, and agents' production and commission computed from the paid policies they sold.

using System.Globalization;

namespace MiroVio.Backend;

public static class PolicyEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapGet("/api/policy/customer/{clientId?}", CustomerPolicies);
        portal.MapGet("/api/policy", AllPolicies);
        portal.MapGet("/api/policy/payment/history/{clientId?}", PaymentHistory);
        portal.MapGet("/api/policy/existingpolicy/{regNo?}", ExistingPolicy);
        portal.MapGet("/api/agent/production/{clientId?}", AgentProduction);
        portal.MapGet("/api/agent/commission/{clientId?}", AgentCommission);
    }

    /// <summary>Policies in force whose end date has passed become expired ("L").</summary>
    static void Age(Store store)
    {
        foreach (var policy in store.Policies.Where(p => p.PH_TXT_STATE == "E" && p.PH_TO_DATE < DateTime.Today))
        {
            policy.PH_TXT_STATE = "L";
        }
    }

    // GET api/policy/customer/{clientId}  ->  [INS_POLICY_HEAD], newest first
    static IResult CustomerPolicies(Store store, string clientId)
    {
        lock (store.Gate)
        {
            Age(store);
            var id = int.TryParse(clientId, out var n) ? n : -1;
            return Results.Json(store.Policies.Where(p => p.PH_CLIENT_ID == id).OrderByDescending(p => p.PH_SYS_ID).ToList());
        }
    }

    // GET api/policy  ->  [INS_POLICY_HEAD] of every customer (the administrator's list)
    static IResult AllPolicies(Store store)
    {
        lock (store.Gate)
        {
            Age(store);
            return Results.Json(store.Policies.OrderByDescending(p => p.PH_SYS_ID).ToList());
        }
    }

    // GET api/policy/payment/history/{clientId}  ->  [INS_BILLING_REGISTER], newest first
    static IResult PaymentHistory(Store store, string clientId)
    {
        lock (store.Gate)
        {
            var id = int.TryParse(clientId, out var n) ? n : -1;
            return Results.Json(store.Billing.Where(r => r.BR_CLIENT_ID == id).OrderByDescending(r => r.BR_SYS_ID).ToList());
        }
    }

    // GET api/policy/existingpolicy/{regNo}  ->  RenewResponse {state, data: RenewMotorPremium | null}
    static IResult ExistingPolicy(Store store, string regNo)
    {
        var wanted = Text.RegNo(regNo);
        lock (store.Gate)
        {
            Age(store);
            var policy = store.Policies
                .Where(p => (p.PH_TXT_STATE == "E" || p.PH_TXT_STATE == "L") && p.INS_MOTOR_RISK.Any(m => Text.RegNo(m.MR_REG_NO) == wanted))
                .OrderByDescending(p => p.PH_TO_DATE)
                .FirstOrDefault();
            if (wanted == null || policy == null)
            {
                return Results.Json(new { state = true, message = $"No policy was found for {regNo}.", data = (object)null });
            }
            var risk = policy.INS_MOTOR_RISK[0];
            var seller = policy.SellerUuid.HasValue ? store.FindUser(policy.SellerUuid.Value) : null;
            var agency = seller?.AgencyCode ?? store.Users.FirstOrDefault(u => u.AgencyCode != null && u.AgencyCode == policy.PH_REFERAL)?.AgencyCode;
            return Results.Json(new
            {
                state = true,
                message = "",
                data = new
                {
                    EP_SYS_ID = policy.PH_SYS_ID,
                    EP_AGENCY_CODE = agency,
                    EP_FULLNAME = policy.PH_CUST_NAME,
                    EP_PHONE = policy.PH_CUST_PHONE,
                    EP_EMAIL = policy.PH_CUST_EMAIL,
                    EP_VEHICLE_VALUE = risk.MR_VEH_VALUE ?? 0m,
                    EP_NO_SEATS = risk.MR_NO_SEATS,
                    EP_VEH_REG_NO = risk.MR_REG_NO,
                    EP_EXTRA_TPPD_AMOUNT = risk.MR_ADD_TPPD ?? 0m,
                    EP_EXCESS = risk.MR_BUY_BCK ?? "N",
                    EP_YEAR_MANUF = risk.MR_MANUF_YEAR,
                    EP_CC = risk.MR_CC,
                    EP_POL_TYPE = policy.PH_PRD_CODE,
                    EP_VEH_USAGE = policy.PH_RSK_CODE,
                    EP_CUR_CODE = policy.PH_CUR_CODE,
                    EP_CURRENCY = policy.PH_CUR_CODE,
                    EP_CHASSIS = risk.MR_CHASSIS_NO,
                    EP_MAKE = risk.MR_MAKE,
                    EP_END_DATE = policy.PH_TO_DATE?.ToString("MM/dd/yyyy hh:mm:ss tt", CultureInfo.InvariantCulture),
                },
            });
        }
    }

    /// <summary>Paid policies an agent or broker sold (bought from their account) or was named as referrer on.</summary>
    static List<(PolicyHead Policy, BillingRecord Record)> Sold(Store store, User agent)
    {
        return store.Billing
            .Select(r => (Policy: store.Policy(r.PolicyId), Record: r))
            .Where(x => x.Policy != null && (x.Policy.SellerUuid == agent.Uuid
                || (agent.AgencyCode != null && Text.Same(x.Policy.PH_REFERAL, agent.AgencyCode))))
            .OrderByDescending(x => x.Record.BR_SYS_ID)
            .ToList();
    }

    static User Agent(Store store, string clientId)
    {
        var agent = int.TryParse(clientId, out var id) ? store.FindUser(id) : null;
        return agent != null && (agent.Channel == "AGT" || agent.Channel == "BRKR") ? agent : null;
    }

    // GET api/agent/production/{clientId}  ->  [AgentProduction] (BR_* rows)
    static IResult AgentProduction(Store store, string clientId)
    {
        lock (store.Gate)
        {
            var agent = Agent(store, clientId);
            if (agent == null)
            {
                return Results.Json(Array.Empty<BillingRecord>());
            }
            return Results.Json(Sold(store, agent).Select(x => x.Record).ToList());
        }
    }

    // GET api/agent/commission/{clientId}  ->  AgtComResponse {state, message, data: [AgentCommission]}
    static IResult AgentCommission(Store store, string clientId)
    {
        lock (store.Gate)
        {
            var agent = Agent(store, clientId);
            if (agent == null)
            {
                return Results.Json(new { state = false, message = "Commission is paid to agents and brokers only.", data = Array.Empty<object>() });
            }
            var rows = Sold(store, agent).Select(x =>
            {
                var rate = Rates.CommissionRates.TryGetValue(x.Policy.PH_PRD_CODE, out var r) ? r : 0m;
                var premium = x.Policy.NetPremBc + (x.Policy.PH_EXTRA_PREM_BC ?? 0m);
                return new
                {
                    PAC_SYS_ID = x.Record.BR_SYS_ID,
                    PAC_PRODUCT_CODE = x.Policy.PH_PRD_CODE,
                    PAC_RISK_CODE = x.Policy.PH_RSK_CODE,
                    PAC_CLIENT_ID = (int?)agent.Uuid,
                    PAC_COMM_RATE = (decimal?)rate,
                    PAC_TOTAL_PREM = (decimal?)premium,
                    PAC_COMM_AMNT = (decimal?)Text.Money(premium * rate),
                    PAC_PAID_YN = "N",
                    PAC_PH_SYS_ID = x.Policy.PH_SYS_ID,
                    PAC_PAID_DATE = (DateTime?)null,
                    PAC_CRTE_BY = x.Policy.PH_CRTE_BY,
                    PAC_CRTE_DATE = x.Record.BR_CRTE_DATE,
                    PAC_STATUS = "A",
                    PAC_CHANNEL = agent.Channel,
                    PAC_POL_NO = x.Policy.PH_POL_NO,
                    PAC_PROD_NAME = x.Policy.PH_PRD_NAME,
                    PAC_CUST_NAME = x.Policy.PH_CUST_NAME,
                };
            }).ToList();
            var total = rows.Sum(r => r.PAC_COMM_AMNT ?? 0m);
            return Results.Json(new { state = true, message = $"{rows.Count} policies, commission GHS {Text.Amount(total)}.", data = rows });
        }
    }
}
