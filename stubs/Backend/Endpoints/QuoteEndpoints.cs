// Stands in for the insurer's quote and purchase endpoints: */calc rates a request and keeps it as a quote
// (INS_QUOTE_HEADER), */process rates it again and keeps an unpaid policy (INS_POLICY_HEAD, PH_TXT_STATE "P") that the
// payment flow then moves on. Answers are PostReturnJson {state, message, data}; data.ID is the quote id (calc) or
// the policy id (process). Anonymous, as the app calls them.

namespace MiroVio.Backend;

public static class QuoteEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapPost("/api/motorpremium/calc", (HttpRequest r, Store s) => Calc(r, s, Product.Motor));
        portal.MapPost("/api/homeownertarrif/calc", (HttpRequest r, Store s) => Calc(r, s, Product.Home));
        portal.MapPost("/api/personalaccidentpremium/calc", (HttpRequest r, Store s) => Calc(r, s, Product.PersonalAccident));
        portal.MapPost("/api/travelpremium/calc", (HttpRequest r, Store s) => Calc(r, s, Product.Travel));
        portal.MapPost("/api/motorpolicy/process", (HttpRequest r, Store s) => Process(r, s, Product.Motor));
        portal.MapPost("/api/homeownerpolicy/process", (HttpRequest r, Store s) => Process(r, s, Product.Home));
        portal.MapPost("/api/personalaccidentpolicy/process", (HttpRequest r, Store s) => Process(r, s, Product.PersonalAccident));
        portal.MapPost("/api/travelpolicy/process", (HttpRequest r, Store s) => Process(r, s, Product.Travel));
        portal.MapGet("/api/quote/completion/{id?}", Completion);
        portal.MapGet("/api/quote/customer/{phone?}", CustomerQuotes);
    }

    enum Product
    {
        Motor,
        Home,
        PersonalAccident,
        Travel,
    }

    /// <summary>What one product's request calls its fields, and how it is rated.</summary>
    sealed record Kind(string ProductCode, string RiskCode, string RiskName, string Phone, Premium Premium);

    static Kind Rate(Body b, Store store, Product product)
    {
        var lov = store.Lov;
        switch (product)
        {
            case Product.Motor:
            {
                var code = b.Str("PRODUCT")?.ToUpperInvariant();
                var risk = b.Str("RISK_TYPE")?.ToUpperInvariant();
                return new Kind(code, risk, Lov.Name(lov.motorRisks, risk), b.Str("PHONE_NO"), Rating.Motor(b, lov));
            }
            case Product.Home:
            {
                var cover = b.Str("COVER_CODE")?.ToUpperInvariant();
                return new Kind("HP01", cover, Lov.Name(lov.homeCovers, cover), b.Str("PHONE_NUMBER") ?? b.Str("PHONE_NO"), Rating.Home(b));
            }
            case Product.PersonalAccident:
            {
                var nature = Rating.WorkNature(b.Str("WORK_NATURE"));
                return new Kind("PA01", nature, Lov.Name(lov.workNatures, nature), b.Str("PHONE"), Rating.PersonalAccident(b));
            }
            default:
            {
                var zone = b.Str("DESTINATION_TYPE")?.ToUpperInvariant();
                var zones = lov.destinationCategories.TryGetValue("ST", out var list) ? list : new List<Lov.Item>();
                return new Kind("TR01", zone, Lov.Name(zones, zone), b.Str("PHONE"), Rating.Travel(b));
            }
        }
    }

    static object Answer(int id, Premium p)
    {
        return new
        {
            ID = id,
            ActualPrem = p.ActualFc,
            DiscountAmount = p.DiscountFc,
            NetPremFC = p.NetFc,
            NetPremBC = p.NetBc,
            SiMob = p.Benefit,
            CURRENCY = p.Currency,
            CURRENCY_RATE = p.Rate,
        };
    }

    static IResult Refused(string message)
    {
        return Results.Json(new { state = false, message, data = (object)null });
    }

    // POST api/{motorpremium|homeownertarrif|personalaccidentpremium|travelpremium}/calc
    static async Task<IResult> Calc(HttpRequest request, Store store, Product product)
    {
        var b = await Body.ReadAsync(request);
        var kind = Rate(b, store, product);
        var p = kind.Premium;
        if (!p.Ok)
        {
            return Refused(p.Message);
        }
        lock (store.Gate)
        {
            var now = DateTime.Now;
            var quote = new QuoteHeader
            {
                QH_SYS_ID = store.Next("quote"),
                QH_FULL_NAME = b.Str("FULL_NAME"),
                QH_CONTACT_NO = Text.Phone(kind.Phone),
                QH_EMAIL = b.Str("EMAIL"),
                QH_PRD_CODE = kind.ProductCode,
                QH_PRD_NAME = store.Lov.Product(kind.ProductCode),
                QH_RSK_CODE = kind.RiskCode,
                QH_RSK_NAME = kind.RiskName,
                QH_CUR_CODE = p.Currency,
                QH_CUR_RATE = p.Rate,
                QH_FROM_DATE = p.Start,
                QH_TO_DATE = p.End,
                QH_DAYS = p.Days,
                QH_SI = p.SumInsuredFc,
                QH_PREM = p.NetFc,
                QH_DISCOUNT_AMT = p.DiscountFc,
                QH_FINAL_PREM = p.NetFc,
                QH_STATUS = "U",
                QH_TXT_STATE = "Q",
                QH_CRTE_DATE = now,
                QH_CRTE_BY = b.Str("PLATFORM") ?? "APP",
                QH_MOD_DATE = now,
            };
            var id = quote.QH_SYS_ID.Value;
            switch (product)
            {
                case Product.Motor:
                    quote.INS_MOTOR_QUOTE.Add(new MotorQuote
                    {
                        MQ_SYS_ID = id,
                        MQ_QH_SYS_ID = id,
                        MQ_CC = b.Str("CUBIC_CAPCITY"),
                        MQ_YR_MAKE = b.Str("YEAR_MANUFACTURE") ?? b.Str("REGISTRATION_YEAR"),
                        MA_SEAT_NO = b.Int("SEATING_CAPACITY"),
                        MQ_BUY_BACK = b.Str("BUY_BACK_EXCESS") ?? "N",
                        MQ_ADD_TPPD_YN = b.Str("ADDITIONAL_TTPD_YN") ?? "N",
                        MQ_ADD_TPPD = b.Str("ADDITIONAL_TTPD_YN") == "Y" ? b.Dec("ADDITIONAL_TTPD") : 0m,
                        MQ_VEH_VALUE = b.Dec("VEHICAL_VAL"),
                        MQ_STATUS = "U",
                    });
                    break;
                case Product.Home:
                    quote.INS_HOME_QUOTE.Add(new HomeQuote
                    {
                        HQ_SYS_ID = id,
                        HQ_QH_SYS_ID = id,
                        HQ_BUILD_VAL = b.Dec("BUILDING_SI") ?? 0m,
                        HQ_CONTENT_VAL = b.Dec("CONTENT_SI") ?? 0m,
                        HQ_PUB_LIAB_VAL = b.Dec("PL_SI") ?? 0m,
                        HQ_PERS_ACDNT_VAL = b.Dec("PA_SI") ?? 0m,
                        HQ_RENT_VAL = b.Dec("RENT_SI") ?? 0m,
                        HQ_STATUS = "U",
                        HQ_CRTE_DATE = now,
                        HQ_MOD_DATE = now,
                    });
                    break;
                case Product.PersonalAccident:
                    quote.INS_PA_QUOTE.Add(new PaQuote
                    {
                        PQ_SYS_ID = id,
                        PQ_QH_SYS_ID = id,
                        PQ_WORK_NATURE = kind.RiskCode,
                        PQ_DEATH_BENEFIT = p.DeathBenefit,
                        PQ_DEATH_PREM = p.DeathPrem,
                        PQ_TTD_BENEFIT = p.WeeklyBenefit,
                        PQ_TTD_PREM = p.WeeklyPrem,
                        PQ_MEDICAL_BENEFIT = p.MedicalBenefit,
                        PQ_MEDICAL_PREM = p.MedicalPrem,
                        PQ_STATUS = "U",
                        PQ_CRTE_DATE = now,
                        PQ_PLATFORM = b.Str("PLATFORM"),
                    });
                    break;
                case Product.Travel:
                    quote.INS_TRAVEL_QUOTE.Add(new TravelQuote
                    {
                        TQ_SYS_ID = id,
                        TQ_QH_SYS_ID = id,
                        TQ_DESTINATION = b.Str("COUNTRY") ?? kind.RiskName,
                        TQ_NO_TRAVELING = 1 + b.List("DEPENDENTS").Count,
                        TQ_OCCUPATION = b.Str("OCCUPATION"),
                        TQ_STATUS = "U",
                        TQ_CRTE_DATE = now,
                        TQ_MOD_DATE = now,
                    });
                    break;
            }
            store.Quotes.Add(quote);
            return Results.Json(new { state = true, message = "", data = Answer(id, p) });
        }
    }

    // POST api/{motorpolicy|homeownerpolicy|personalaccidentpolicy|travelpolicy}/process
    static async Task<IResult> Process(HttpRequest request, Store store, Product product)
    {
        var b = await Body.ReadAsync(request);
        var kind = Rate(b, store, product);
        var p = kind.Premium;
        if (!p.Ok)
        {
            return Refused(p.Message);
        }
        var name = b.Str("FULL_NAME");
        var phone = Text.Phone(kind.Phone);
        if (name == null || phone == null)
        {
            return Refused("Please enter the policy holder's name and phone number.");
        }
        var regNo = b.Str("REGISTRATION_NUMBER");
        if (product == Product.Motor && regNo == null)
        {
            return Refused("Please enter the vehicle's registration number.");
        }
        if (product == Product.Travel && b.Str("PASSPORT_NO") == null)
        {
            return Refused("Please enter your passport number.");
        }
        lock (store.Gate)
        {
            var client = store.FindUser(b.Int("CLIENT_ID") ?? 0) ?? store.FindUser(b.Str("EMAIL")) ?? store.FindUser(phone);
            if (client == null)
            {
                return Refused("Please sign in to buy a policy.");
            }
            if (product == Product.Motor)
            {
                var clash = store.Policies.FirstOrDefault(x => x.PH_TXT_STATE == "E" && x.PH_TO_DATE > p.Start
                    && x.INS_MOTOR_RISK.Any(m => Text.RegNo(m.MR_REG_NO) == Text.RegNo(regNo)));
                if (clash != null)
                {
                    return Refused($"The vehicle {regNo} is already insured under policy {clash.PH_POL_NO} until {Text.Day(clash.PH_TO_DATE)}.");
                }
            }
            PolicyHead policy;
            var polId = b.Int("POL_ID");
            if (polId.HasValue && polId.Value > 0)
            {
                policy = store.Policy(polId);
                if (policy == null || policy.PH_CLIENT_ID != client.Uuid)
                {
                    return Refused($"Policy {polId} was not found.");
                }
                if (policy.PH_TXT_STATE == "E")
                {
                    return Refused($"Policy {policy.PH_POL_NO} is already paid and in force.");
                }
                policy.INS_MOTOR_RISK.Clear();
                policy.INS_HOME_RISK.Clear();
                policy.INS_PA_RISK.Clear();
                policy.INS_TRAVEL_RISK.Clear();
                policy.Dependents.Clear();
            }
            else
            {
                policy = new PolicyHead
                {
                    PH_SYS_ID = store.Next("policy"),
                    PH_CRTE_DATE = DateTime.Now,
                    PH_TXT_STATE = "P",
                    PH_STATUS = "U",
                };
                store.Policies.Add(policy);
            }
            Fill(policy, b, store, kind, client, name, phone);
            var id = policy.PH_SYS_ID.Value;
            var now = DateTime.Now;
            switch (product)
            {
                case Product.Motor:
                {
                    var additional = b.Str("ADDITIONAL_TTPD_YN") == "Y" ? b.Dec("ADDITIONAL_TTPD") ?? 0m : 0m;
                    policy.INS_MOTOR_RISK.Add(new MotorRisk
                    {
                        MR_SYS_ID = id,
                        MR_PH_SYS_ID = id,
                        MR_NO_SEATS = b.Int("SEATING_CAPACITY") ?? 0,
                        MR_ADD_TPPD_YN = additional > 0 ? "Y" : "N",
                        MR_TPPD = Rates.TppdIncluded,
                        MR_ADD_TPPD = additional,
                        MR_TOTAL_TPPD = Rates.TppdIncluded + additional,
                        MR_MANUF_YEAR = b.Str("YEAR_MANUFACTURE"),
                        MR_REG_YEAR = b.Str("REGISTRATION_YEAR"),
                        MR_REG_NO = regNo.ToUpperInvariant(),
                        MR_MAKE = b.Str("VEHICLE_MAKE"),
                        MR_MODEL = b.Str("VEHICLE_MODEL"),
                        MR_BODY_TYPE = b.Str("BODY_TYPE"),
                        MR_CC = b.Str("CUBIC_CAPCITY"),
                        MR_CHASSIS_NO = b.Str("CHASIS_NO"),
                        MR_BUY_BCK = b.Str("PRODUCT") == "MP01" && b.Str("BUY_BACK_EXCESS") == "Y" ? "Y" : "N",
                        MR_STATUS = "U",
                        MR_CRTE_DATE = now,
                        MR_STICKER_NO = b.Str("STICKER_NO"),
                        MR_COVER_NOTE = b.Str("COVER_NOTE"),
                        MR_DOB = b.Date("DOB"),
                        MR_ID_TYPE = b.Str("ID_TYPE"),
                        MR_ID = b.Str("ID"),
                        MR_VEH_VALUE = p.SumInsuredFc,
                    });
                    policy.IsMotorComprehensive = policy.PH_PRD_CODE == "MP01";
                    policy.IsNotMotorComprehensive = !policy.IsMotorComprehensive;
                    break;
                }
                case Product.Home:
                {
                    var sections = Rates.HomeCoverSections[kind.RiskCode];
                    decimal? Section(string section, string field)
                    {
                        return sections.Contains(section) ? b.Dec(field) ?? 0m : 0m;
                    }
                    policy.INS_HOME_RISK.Add(new HomeRisk
                    {
                        HR_SYS_ID = id,
                        HR_PH_SYS_ID = id,
                        HR_BUILD_VAL = Section("BUILDING", "BUILDING_SI"),
                        HR_CONTENT_VAL = Section("CONTENT", "CONTENT_SI"),
                        HR_PUB_LIAB_VAL = Section("PL", "PL_SI"),
                        HR_RENT_VAL = Section("RENT", "RENT_SI"),
                        HR_PERS_ACDNT_VAL = Section("PA", "PA_SI"),
                        HR_STATUS = "U",
                        HR_CRTE_DATE = now,
                        HR_BUILDING_LOCATION = b.Str("BUILDING_LOCATION"),
                        HR_BUILDING_DESCRIPTION = b.Str("BUILDING_DESCRIPTION"),
                        HR_CONTENT_DESCRIPTION = b.Str("CONTENT_DESCRIPTION"),
                        HR_CONTENT_LIST = b.Str("CONTENT_LIST"),
                    });
                    break;
                }
                case Product.PersonalAccident:
                {
                    policy.INS_PA_RISK.Add(new PaRisk
                    {
                        PR_SYS_ID = id,
                        PR_PH_SYS_ID = id,
                        PR_WORK_NATURE = kind.RiskCode,
                        PR_HAZARD_DESC = b.Str("HAZARD_DESC"),
                        PR_BENEFICIARY_DETL = b.Str("BENEFICIARY"),
                        PR_STATUS = "U",
                        PR_CRTE_DATE = now,
                    });
                    break;
                }
                case Product.Travel:
                {
                    policy.Dependents.AddRange(b.List("DEPENDENTS").Select(d => new DependentEntry
                    {
                        DEP_NAME = d.Str("DEP_NAME"),
                        DEP_PASSPORT = d.Str("DEP_PASSPORT"),
                        DEP_DOB = d.Date("DEP_DOB"),
                    }));
                    policy.INS_TRAVEL_RISK.Add(new TravelRisk
                    {
                        TR_SYS_ID = id,
                        TR_PH_SYS_ID = id,
                        TR_DESTINATION = b.Str("COUNTRY") ?? string.Join(", ", b.List("DESTINATIONS").Select(d => d.Str("DEST_NAME")).Where(n => n != null)),
                        TR_TRAVELLERS = 1 + policy.Dependents.Count,
                        TR_DES_PHONE = b.Str("DEST_PHONE"),
                        TR_DES_ADDRESS = b.Str("DES_ADDRESS"),
                        TR_PASSPORT_NO = b.Str("PASSPORT_NO"),
                        TR_OCCUPATION = b.Str("OCCUPATION"),
                        TR_ISSUING_COUNTRY = b.Str("ISSUING_COUNTRY"),
                        TR_CITIZENSHIP = b.Str("CITIZENSHIP"),
                        TR_BENEFICIARY = b.Str("BENEFICIARY"),
                        TR_BENEFICIARY_RELATION = b.Str("BENEFICIARY_RELATION"),
                        TR_BENEFICIARY_CONTACT = b.Str("BENEFICIARY_CONTACT"),
                        TR_ADD_PERSONS_INSURED = string.Join(", ", policy.Dependents.Select(d => d.DEP_NAME)),
                        TR_DOB = b.Date("DOB"),
                        TR_STATUS = "U",
                        TR_CRTE_DATE = now,
                    });
                    break;
                }
            }
            var quote = store.Quotes.FirstOrDefault(q => q.QH_SYS_ID == b.Int("QH_SYS_ID"));
            if (quote != null && quote.QH_PRD_CODE == policy.PH_PRD_CODE)
            {
                quote.QH_TXT_STATE = "C";
                quote.QH_MOD_DATE = now;
            }
            store.Log?.LogInformation("[policy] {Id} {Product} for {Name}: {Currency} {Premium} (unpaid)",
                id, policy.PH_PRD_NAME, name, p.Currency, Text.Amount(p.NetFc));
            return Results.Json(new { state = true, message = "", data = Answer(id, p) });
        }
    }

    /// <summary>The policy head's columns from the request, the rating and the buyer.</summary>
    static void Fill(PolicyHead policy, Body b, Store store, Kind kind, User client, string name, string phone)
    {
        var p = kind.Premium;
        var seller = client.Channel == "AGT" || client.Channel == "BRKR" ? client : null;
        policy.PH_CLIENT_ID = client.Uuid;
        policy.PH_PRD_CODE = kind.ProductCode;
        policy.PH_PRD_NAME = store.Lov.Product(kind.ProductCode);
        policy.PH_RSK_CODE = kind.RiskCode;
        policy.PH_RSK_NAME = kind.RiskName;
        policy.PH_CUR_CODE = p.Currency;
        policy.PH_CUR_RATE = p.Rate;
        policy.PH_FROM_DATE = p.Start;
        policy.PH_TO_DATE = p.End;
        policy.PH_DAYS = p.Days;
        policy.PH_SI = p.SumInsuredFc;
        policy.PH_SI_FC = p.SumInsuredFc;
        policy.PH_PREM = p.NetFc;
        policy.PH_DISCOUNT_AMT = p.DiscountFc;
        policy.PH_FINAL_PREM = p.NetBc;
        policy.PH_EXTRA_PREM_BC = 0m;
        policy.PH_DELIV_FEE = 0m;
        policy.TOTAL_PREM = Text.Amount(p.NetFc);
        policy.PH_CUST_NAME = name;
        policy.PH_CUST_PHONE = phone;
        policy.PH_CUST_EMAIL = b.Str("EMAIL");
        policy.PH_CUST_DOB = b.Date("DOB");
        policy.PH_ADDRESS = b.Str("ADDRESS");
        policy.PH_OCCUPATION = b.Str("OCCUPATION");
        policy.PH_INT_NAME = seller == null ? null : b.Str("INT_NAME") ?? seller.FullName;
        policy.PH_INT_EMAIL = seller == null ? null : b.Str("INT_EMAIL") ?? seller.Email;
        policy.PH_INT_PHONE = seller == null ? null : b.Str("INT_PHONE") ?? seller.Phone;
        policy.PH_CRTE_BY = client.UserName;
        policy.PH_MOD_DATE = DateTime.Now;
        policy.PH_MOD_BY = client.UserName;
        policy.Branch = b.Str("BRANCH") ?? client.Branch;
        policy.Channel = client.Channel;
        policy.SellerUuid = seller?.Uuid;
        policy.ActualPrem = p.ActualFc;
        policy.NetPremBc = p.NetBc;
        policy.AmountDueGhs = p.NetBc;
        policy.Breakdown = p.Breakdown.ToList();
    }

    // GET api/quote/completion/{QH_SYS_ID}  ->  Response<int> {state, message, data: []}
    static IResult Completion(Store store, string id)
    {
        lock (store.Gate)
        {
            var quote = int.TryParse(id, out var number) ? store.Quotes.FirstOrDefault(q => q.QH_SYS_ID == number) : null;
            if (quote == null)
            {
                return Results.Json(new { state = false, message = id == null ? "No quote was named." : $"Quote {id} was not found.", data = Array.Empty<int>() });
            }
            quote.QH_TXT_STATE = "C";
            quote.QH_MOD_DATE = DateTime.Now;
            return Results.Json(new { state = true, message = "", data = Array.Empty<int>() });
        }
    }

    // GET api/quote/customer/{phone}  ->  [INS_QUOTE_HEADER], newest first
    static IResult CustomerQuotes(Store store, string phone)
    {
        var number = Text.Phone(phone);
        lock (store.Gate)
        {
            return Results.Json(store.Quotes.Where(q => number != null && q.QH_CONTACT_NO == number)
                .OrderByDescending(q => q.QH_SYS_ID).ToList());
        }
    }
}
