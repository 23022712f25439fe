// Stands in for the insurer's rating engine: computes motor, home owners, personal accident and travel premiums from
// the fields of the app's request (MotorPremium, HomePremium, PAPremium, TravelPremium), with the tables in Rates.cs.

using System.Globalization;

namespace MiroVio.Backend;

/// <summary>A computed premium. Amounts named Fc are in the policy currency, Bc in cedis.</summary>
public sealed class Premium
{
    public bool Ok { get; private set; } = true;
    public string Message { get; private set; } = "";
    public string Currency { get; set; } = "GHS";
    public decimal Rate { get; set; } = 1m;
    public DateTime Start { get; set; }
    public DateTime End { get; set; }
    public int Days { get; set; }
    public decimal SumInsuredFc { get; set; }
    public decimal ActualFc { get; set; }
    public decimal DiscountFc { get; set; }
    public decimal NetFc => ActualFc - DiscountFc;
    public decimal NetBc => Text.Money(NetFc * Rate);
    public decimal Benefit { get; set; }
    public List<string> Breakdown { get; } = new List<string>();

    public decimal DeathBenefit { get; set; }
    public decimal DeathPrem { get; set; }
    public decimal WeeklyBenefit { get; set; }
    public decimal WeeklyPrem { get; set; }
    public decimal MedicalBenefit { get; set; }
    public decimal MedicalPrem { get; set; }

    public static Premium Refused(string message)
    {
        return new Premium { Ok = false, Message = message };
    }
}

public static class Rating
{
    // ---- Motor ------------------------------------------------------------------------------------------------

    public static Premium Motor(Body b, Lov lov)
    {
        var product = b.Str("PRODUCT")?.ToUpperInvariant();
        if (product == null || !lov.motorProducts.Contains(product))
        {
            return Premium.Refused("Please choose a motor cover (comprehensive, third party, or third party fire and theft).");
        }
        var risk = b.Str("RISK_TYPE")?.ToUpperInvariant();
        if (risk == null || !Rates.MotorClasses.TryGetValue(risk, out var motorClass)
            || (lov.serviceRisks.TryGetValue(product, out var allowed) && !allowed.Contains(risk)))
        {
            return Premium.Refused("Please choose how the vehicle is used; that use is not available for this cover.");
        }
        var currency = (b.Str("CURRENCY") ?? "GHS").ToUpperInvariant();
        if (!Rates.CedisPerUnit.TryGetValue(currency, out var rate))
        {
            return Premium.Refused($"Premiums cannot be quoted in {currency}.");
        }
        if (product == "MP02" && currency != "GHS")
        {
            return Premium.Refused("Third party only cover is sold in Ghana cedis.");
        }
        var cc = b.Str("CUBIC_CAPCITY")?.ToUpperInvariant();
        if (cc == null || !Rates.EngineLoading.TryGetValue(cc, out var engineLoading))
        {
            return Premium.Refused("Please choose the engine capacity of the vehicle.");
        }
        var seats = b.Int("SEATING_CAPACITY") ?? 0;
        if (seats < 1 || seats > Rates.MaxSeats)
        {
            return Premium.Refused($"The seating capacity must be between 1 and {Rates.MaxSeats}.");
        }
        var value = b.Dec("VEHICAL_VAL") ?? 0m;
        var valueBased = product != "MP02";
        if (valueBased && value * rate < Rates.MinimumVehicleValue)
        {
            return Premium.Refused($"The vehicle value must be at least GHS {Text.Amount(Rates.MinimumVehicleValue)} for this cover.");
        }
        var additionalTppd = b.Str("ADDITIONAL_TTPD_YN") == "Y" ? b.Dec("ADDITIONAL_TTPD") ?? 0m : 0m;
        if (additionalTppd < 0 || additionalTppd > Rates.AdditionalTppdMax)
        {
            return Premium.Refused($"Additional third party property damage cover must be between 0 and GHS {Text.Amount(Rates.AdditionalTppdMax)}.");
        }
        var premium = Period(b, "START_DATE", "END_DATE", Rates.MaxPolicyDays);
        if (!premium.Ok)
        {
            return premium;
        }
        premium.Currency = currency;
        premium.Rate = rate;
        premium.SumInsuredFc = valueBased ? value : 0m;
        var factor = ShortPeriodFactor(premium.Days);

        var thirdParty = motorClass.ThirdPartyBasic * (1 + engineLoading)
            + Math.Max(0, seats - motorClass.SeatsIncluded) * motorClass.PerExtraSeat;
        var tppd = additionalTppd * Rates.AdditionalTppdRate;
        var ownDamage = 0m;
        if (valueBased)
        {
            ownDamage = value * rate * motorClass.OwnDamageRate * (product == "MP03" ? Rates.FireAndTheftShareOfOwnDamage : 1m);
            var year = Year(b.Str("YEAR_MANUFACTURE")) ?? Year(b.Str("REGISTRATION_YEAR"));
            if (year.HasValue && DateTime.Today.Year - year.Value > Rates.OldVehicleYears)
            {
                ownDamage *= 1 + Rates.OldVehicleLoading;
                premium.Breakdown.Add($"Vehicle older than {Rates.OldVehicleYears} years: loading {Rates.OldVehicleLoading:P0}");
            }
        }
        var buyBack = product == "MP01" && b.Str("BUY_BACK_EXCESS") == "Y" ? ownDamage * Rates.ExcessBuyBackRate : 0m;

        var tariffGhs = (thirdParty + tppd) * factor;
        var ratedGhs = (ownDamage + buyBack) * factor;
        var actualGhs = tariffGhs + ratedGhs + Rates.BrownCardFee;
        var discountGhs = ratedGhs * Rates.OnlineDiscountRate;

        premium.Breakdown.Add($"Third party tariff: GHS {Text.Amount(thirdParty * factor)}");
        if (tppd > 0)
        {
            premium.Breakdown.Add($"Additional property damage cover of GHS {Text.Amount(additionalTppd)}: GHS {Text.Amount(tppd * factor)}");
        }
        if (ownDamage > 0)
        {
            premium.Breakdown.Add($"{(product == "MP03" ? "Fire and theft" : "Own damage")}: GHS {Text.Amount(ownDamage * factor)}");
        }
        if (buyBack > 0)
        {
            premium.Breakdown.Add($"Excess buy-back: GHS {Text.Amount(buyBack * factor)}");
        }
        premium.Breakdown.Add($"ECOWAS brown card: GHS {Text.Amount(Rates.BrownCardFee)}");
        Finish(premium, actualGhs / rate, discountGhs / rate, factor);
        return premium;
    }

    // ---- Home owners ------------------------------------------------------------------------------------------

    public static Premium Home(Body b)
    {
        var cover = b.Str("COVER_CODE")?.ToUpperInvariant();
        if (cover == null || !Rates.HomeCoverSections.TryGetValue(cover, out var sections))
        {
            return Premium.Refused("Please choose what the home owners policy should cover.");
        }
        var currency = (b.Str("CURRENCY_CODE") ?? b.Str("CURRENCY") ?? "GHS").ToUpperInvariant();
        if (!Rates.CedisPerUnit.TryGetValue(currency, out var rate))
        {
            return Premium.Refused($"Premiums cannot be quoted in {currency}.");
        }
        var sums = new Dictionary<string, decimal>
        {
            ["BUILDING"] = b.Dec("BUILDING_SI") ?? 0m,
            ["CONTENT"] = b.Dec("CONTENT_SI") ?? 0m,
            ["PL"] = b.Dec("PL_SI") ?? 0m,
            ["RENT"] = b.Dec("RENT_SI") ?? 0m,
            ["PA"] = b.Dec("PA_SI") ?? 0m,
        };
        if (sums.Values.Any(v => v < 0))
        {
            return Premium.Refused("Sums insured cannot be negative.");
        }
        if (sections.Contains("BUILDING") && sums["BUILDING"] <= 0)
        {
            return Premium.Refused("Please enter the value of the building.");
        }
        if (sections.Contains("CONTENT") && sums["CONTENT"] <= 0)
        {
            return Premium.Refused("Please enter the value of the contents.");
        }
        if (sections.Contains("PL") && sums["PL"] <= 0)
        {
            return Premium.Refused("Please enter the public liability limit.");
        }
        var premium = Period(b, "START_DATE", "END_DATE", Rates.MaxPolicyDays);
        if (!premium.Ok)
        {
            return premium;
        }
        premium.Currency = currency;
        premium.Rate = rate;
        var factor = ShortPeriodFactor(premium.Days);
        var rates = new Dictionary<string, (decimal Rate, string Name)>
        {
            ["BUILDING"] = (Rates.BuildingRate, "Building"),
            ["CONTENT"] = (Rates.ContentRate, "Contents"),
            ["PL"] = (Rates.PublicLiabilityRate, "Public liability"),
            ["RENT"] = (Rates.RentRate, "Loss of rent"),
            ["PA"] = (Rates.HomePersonalAccidentRate, "Personal accident"),
        };
        var annual = 0m;
        foreach (var section in sections)
        {
            var sum = sums[section];
            if (sum <= 0)
            {
                continue;
            }
            var part = sum * rates[section].Rate;
            annual += part;
            premium.SumInsuredFc += sum;
            premium.Breakdown.Add($"{rates[section].Name} ({currency} {Text.Amount(sum)} at {rates[section].Rate:P2}): {currency} {Text.Amount(part * factor)}");
        }
        var charged = annual * factor;
        var minimum = Rates.HomeMinimumPremium / rate;
        if (charged < minimum)
        {
            premium.Breakdown.Add($"Minimum premium: {currency} {Text.Amount(minimum)}");
            charged = minimum;
        }
        Finish(premium, charged, charged * Rates.OnlineDiscountRate, factor);
        return premium;
    }

    // ---- Personal accident ------------------------------------------------------------------------------------

    public static Premium PersonalAccident(Body b)
    {
        var nature = WorkNature(b.Str("WORK_NATURE"));
        if (nature == null || !Rates.PaClasses.TryGetValue(nature, out var paClass))
        {
            return Premium.Refused("Please choose the nature of your work (clerical or non-clerical).");
        }
        var currency = (b.Str("CURRENCY") ?? "GHS").ToUpperInvariant();
        if (currency != "GHS")
        {
            return Premium.Refused("Personal accident cover is sold in Ghana cedis.");
        }
        var sum = b.Dec("SUM_INSURED") ?? 0m;
        if (sum < Rates.PaMinimumSumInsured || sum > Rates.PaMaximumSumInsured)
        {
            return Premium.Refused($"The sum insured must be between GHS {Text.Amount(Rates.PaMinimumSumInsured)} and GHS {Text.Amount(Rates.PaMaximumSumInsured)}.");
        }
        var premium = Period(b, "START_DATE", "END_DATE", Rates.MaxPolicyDays);
        if (!premium.Ok)
        {
            return premium;
        }
        var factor = ShortPeriodFactor(premium.Days);
        premium.SumInsuredFc = sum;
        premium.DeathBenefit = sum;
        premium.DeathPrem = Text.Money(sum * paClass.DeathRate * factor);
        premium.WeeklyBenefit = Text.Money(Math.Min(sum * Rates.PaWeeklyBenefitShare, Rates.PaWeeklyBenefitCap));
        premium.WeeklyPrem = Text.Money(premium.WeeklyBenefit * paClass.TemporaryDisablementRate * factor);
        premium.MedicalBenefit = Text.Money(Math.Min(sum * Rates.PaMedicalShare, Rates.PaMedicalCap));
        premium.MedicalPrem = Text.Money(premium.MedicalBenefit * paClass.MedicalRate * factor);
        premium.Breakdown.Add($"Death and permanent disablement (GHS {Text.Amount(sum)}): GHS {Text.Amount(premium.DeathPrem)}");
        premium.Breakdown.Add($"Temporary disablement (GHS {Text.Amount(premium.WeeklyBenefit)} a week): GHS {Text.Amount(premium.WeeklyPrem)}");
        premium.Breakdown.Add($"Medical expenses (up to GHS {Text.Amount(premium.MedicalBenefit)}): GHS {Text.Amount(premium.MedicalPrem)}");
        var charged = premium.DeathPrem + premium.WeeklyPrem + premium.MedicalPrem;
        if (charged < Rates.PaMinimumPremium)
        {
            premium.Breakdown.Add($"Minimum premium: GHS {Text.Amount(Rates.PaMinimumPremium)}");
            charged = Rates.PaMinimumPremium;
        }
        Finish(premium, charged, charged * Rates.OnlineDiscountRate, factor);
        return premium;
    }

    public static string WorkNature(string text)
    {
        return text?.Trim().ToUpperInvariant() switch
        {
            "CLR" or "CLERICAL" => "CLR",
            "NONCLR" or "NON-CLERICAL" or "NON CLERICAL" or "NONCLERICAL" => "NONCLR",
            _ => null,
        };
    }

    // ---- Travel -----------------------------------------------------------------------------------------------

    public static Premium Travel(Body b)
    {
        var zoneCode = b.Str("DESTINATION_TYPE")?.ToUpperInvariant();
        if (zoneCode == null || !Rates.TravelZones.TryGetValue(zoneCode, out var zone))
        {
            return Premium.Refused("Please choose where you are travelling to.");
        }
        var country = b.Str("COUNTRY") ?? b.List("DESTINATIONS").Select(d => d.Str("DEST_NAME")).FirstOrDefault(n => n != null);
        if (country != null && zone.ExcludedCountries.Any(c => Text.Same(c, country)))
        {
            return Premium.Refused($"{country} is not covered by worldwide cover excluding USA and Canada. Please choose worldwide cover including USA and Canada.");
        }
        var premium = Period(b, "START_DATE", "END_DATE", Rates.TravelBandDays[^1]);
        if (!premium.Ok)
        {
            return premium;
        }
        var dob = b.Date("DOB");
        if (!dob.HasValue)
        {
            return Premium.Refused("Please enter your date of birth.");
        }
        var age = Age(dob.Value, premium.Start);
        if (age < Rates.TravelMinimumAge)
        {
            return Premium.Refused($"The insured traveller must be at least {Rates.TravelMinimumAge} years old; children travel as dependents.");
        }
        if (zoneCode == "STDT" && age > Rates.StudentMaximumAge)
        {
            return Premium.Refused($"Student cover is for travellers up to {Rates.StudentMaximumAge} years old.");
        }
        var ageLoading = Rates.TravelAgeLoadings.Where(l => age <= l.MaxAge).Select(l => (decimal?)l.Factor).FirstOrDefault();
        if (!ageLoading.HasValue)
        {
            return Premium.Refused($"Travellers older than {Rates.TravelAgeLoadings[^1].MaxAge} years are covered on referral only. Please contact any of our offices.");
        }
        var band = Array.FindIndex(Rates.TravelBandDays, d => premium.Days <= d);
        var basePremium = Rates.TravelBandPremiums[zoneCode][band];
        premium.Currency = zone.Currency;
        premium.Rate = Rates.CedisPerUnit[zone.Currency];
        premium.Benefit = zone.Benefit;
        premium.SumInsuredFc = zone.Benefit;

        var adult = basePremium * ageLoading.Value;
        premium.Breakdown.Add($"{premium.Days} days, traveller aged {age}: {zone.Currency} {Text.Amount(adult)}");
        if (Text.Same(b.Str("OCCUPATION"), "Worker"))
        {
            premium.Breakdown.Add($"Travelling to work: loading {Rates.TravelWorkerLoading:P0}");
            adult *= 1 + Rates.TravelWorkerLoading;
        }
        var total = adult;
        foreach (var dependent in b.List("DEPENDENTS"))
        {
            var born = dependent.Date("DEP_DOB");
            var name = dependent.Str("DEP_NAME") ?? "dependent";
            if (born.HasValue && Age(born.Value, premium.Start) > Rates.TravelDependentMaximumAge)
            {
                return Premium.Refused($"{name} is {Age(born.Value, premium.Start)}: dependents must be under {Rates.TravelDependentMaximumAge + 1}. Adults need their own policy.");
            }
            var share = basePremium * Rates.TravelDependentShare;
            premium.Breakdown.Add($"Dependent {name}: {zone.Currency} {Text.Amount(share)}");
            total += share;
        }
        // The quote form only counts its dependents (NO_TRAVELLERS); the buy lists each one (DEPENDENTS).
        var counted = b.Has("DEPENDENTS") ? 0 : b.Int("NO_TRAVELLERS") ?? 0;
        if (counted > 0)
        {
            var shares = basePremium * Rates.TravelDependentShare * counted;
            premium.Breakdown.Add($"{counted} dependents: {zone.Currency} {Text.Amount(shares)}");
            total += shares;
        }
        premium.ActualFc = Text.Money(total);
        premium.DiscountFc = 0m;
        return premium;
    }

    // ---- Shared rules -----------------------------------------------------------------------------------------

    /// <summary>Reads and checks the period: both dates given, start not in the past, end not before start, at most maxDays.</summary>
    static Premium Period(Body b, string startName, string endName, int maxDays)
    {
        var start = b.Date(startName);
        var end = b.Date(endName);
        if (!start.HasValue || !end.HasValue)
        {
            return Premium.Refused("Please enter the start and end dates of the cover.");
        }
        if (start.Value.Date < DateTime.Today)
        {
            return Premium.Refused("The cover cannot start in the past.");
        }
        if (end.Value.Date < start.Value.Date)
        {
            return Premium.Refused("The end date must be after the start date.");
        }
        var days = (end.Value.Date - start.Value.Date).Days + 1;
        if (days > maxDays)
        {
            return Premium.Refused($"The cover can run for at most {maxDays} days.");
        }
        return new Premium { Start = start.Value.Date, End = end.Value.Date, Days = days };
    }

    public static decimal ShortPeriodFactor(int days)
    {
        foreach (var (maxDays, factor) in Rates.ShortPeriodScale)
        {
            if (days <= maxDays)
            {
                return factor;
            }
        }
        return 1m;
    }

    static void Finish(Premium premium, decimal actualFc, decimal discountFc, decimal factor)
    {
        if (factor < 1m)
        {
            premium.Breakdown.Add($"Short period of {premium.Days} days: {factor:P0} of the annual premium");
        }
        premium.ActualFc = Text.Money(actualFc);
        premium.DiscountFc = Text.Money(discountFc);
        if (premium.DiscountFc > 0)
        {
            premium.Breakdown.Add($"Online discount {Rates.OnlineDiscountRate:P0}: {premium.Currency} {Text.Amount(premium.DiscountFc)}");
        }
    }

    public static int Age(DateTime born, DateTime on)
    {
        var age = on.Year - born.Year;
        if (born.Date > on.AddYears(-age).Date)
        {
            age--;
        }
        return age;
    }

    static int? Year(string text)
    {
        return int.TryParse(text, NumberStyles.Integer, CultureInfo.InvariantCulture, out var year) && year > 1900 ? year : null;
    }
}
