// Stands in for the insurer's rating tables: every rate, tariff, fee and limit the server stand-in uses is kept here
// (Rating.cs applies them; Data/lov.json only names things). Amounts are in Ghana cedis (GHS) unless a table says otherwise.

namespace MiroVio.Backend;

public static class Rates
{
    // ---- Money ------------------------------------------------------------------------------------------------

    /// <summary>Cedis for one unit of each currency the app may quote in.</summary>
    public static readonly IReadOnlyDictionary<string, decimal> CedisPerUnit = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase)
    {
        ["GHS"] = 1.00m,
        ["USD"] = 15.50m,
        ["EUR"] = 16.80m,
    };

    /// <summary>Discount for buying online, applied to the parts of a premium that are not a fixed tariff.</summary>
    public const decimal OnlineDiscountRate = 0.05m;

    /// <summary>Delivery of the policy documents to a postal address (GET api/delivery).</summary>
    public const decimal DeliveryFee = 20.00m;

    /// <summary>What the payment gateway keeps of each payment (reported as Charges by the checkout status).</summary>
    public const decimal GatewayChargeRate = 0.0195m;

    // ---- Periods ----------------------------------------------------------------------------------------------

    /// <summary>Longest period one policy may run, in days.</summary>
    public const int MaxPolicyDays = 366;

    /// <summary>Short-period scale: share of the annual premium charged for a period of at most MaxDays.</summary>
    public static readonly (int MaxDays, decimal Factor)[] ShortPeriodScale =
    {
        (31, 0.25m), (62, 0.35m), (92, 0.45m), (122, 0.55m), (153, 0.65m), (183, 0.70m),
        (214, 0.75m), (244, 0.80m), (275, 0.85m), (305, 0.90m), (336, 0.95m), (366, 1.00m),
    };

    // ---- Motor (MP01 comprehensive, MP02 third party only, MP03 third party fire and theft) --------------------

    /// <summary>Per use class: annual third-party tariff, seats it includes, tariff per extra seat, own-damage rate on the vehicle value.</summary>
    public sealed record MotorClass(decimal ThirdPartyBasic, int SeatsIncluded, decimal PerExtraSeat, decimal OwnDamageRate);

    public static readonly IReadOnlyDictionary<string, MotorClass> MotorClasses = new Dictionary<string, MotorClass>(StringComparer.OrdinalIgnoreCase)
    {
        ["MR001"] = new MotorClass(380.00m, 5, 5.00m, 0.040m),   // private individual
        ["MR002"] = new MotorClass(420.00m, 5, 5.00m, 0.045m),   // private company
        ["MR003"] = new MotorClass(520.00m, 5, 12.00m, 0.050m),  // commercial (passenger carrying)
        ["MR004"] = new MotorClass(780.00m, 3, 12.00m, 0.055m),  // general cartage
        ["MR005"] = new MotorClass(600.00m, 3, 10.00m, 0.050m),  // own goods
        ["MR006"] = new MotorClass(480.00m, 5, 10.00m, 0.055m),  // taxi
    };

    /// <summary>Loading of the third-party tariff by engine size (CC1 up to 1600cc, CC2 1600-2000cc, CC3 above 2000cc).</summary>
    public static readonly IReadOnlyDictionary<string, decimal> EngineLoading = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase)
    {
        ["CC1"] = 0.00m,
        ["CC2"] = 0.10m,
        ["CC3"] = 0.20m,
    };

    /// <summary>Fire and theft (MP03) charges this share of the own-damage rate.</summary>
    public const decimal FireAndTheftShareOfOwnDamage = 0.50m;

    /// <summary>Excess buy-back (MP01 only): this share of the own-damage premium.</summary>
    public const decimal ExcessBuyBackRate = 0.10m;

    /// <summary>Loading of the own-damage (or fire and theft) premium for vehicles older than OldVehicleYears.</summary>
    public const int OldVehicleYears = 10;
    public const decimal OldVehicleLoading = 0.15m;

    /// <summary>Third-party property damage: the limit the tariff includes, the rate on cover bought above it, and the most one may add.</summary>
    public const decimal TppdIncluded = 6000.00m;
    public const decimal AdditionalTppdRate = 0.015m;
    public const decimal AdditionalTppdMax = 100000.00m;

    /// <summary>ECOWAS brown card, charged with every motor policy.</summary>
    public const decimal BrownCardFee = 20.00m;

    /// <summary>Smallest vehicle value (in cedis) for the value-based covers MP01 and MP03; most seats a vehicle may declare.</summary>
    public const decimal MinimumVehicleValue = 5000.00m;
    public const int MaxSeats = 70;

    // ---- Home owners (covers HC01..HC05) ----------------------------------------------------------------------

    /// <summary>Annual rate on each section's sum insured.</summary>
    public const decimal BuildingRate = 0.0010m;
    public const decimal ContentRate = 0.0030m;
    public const decimal PublicLiabilityRate = 0.0050m;
    public const decimal RentRate = 0.0020m;
    public const decimal HomePersonalAccidentRate = 0.0025m;

    /// <summary>The sections each cover insures (the other sums insured of a request are not charged).</summary>
    public static readonly IReadOnlyDictionary<string, string[]> HomeCoverSections = new Dictionary<string, string[]>(StringComparer.OrdinalIgnoreCase)
    {
        ["HC01"] = new[] { "BUILDING" },
        ["HC02"] = new[] { "BUILDING", "CONTENT" },
        ["HC03"] = new[] { "CONTENT" },
        ["HC04"] = new[] { "BUILDING", "CONTENT", "PL", "RENT" },
        ["HC05"] = new[] { "BUILDING", "CONTENT", "PL", "RENT", "PA" },
    };

    /// <summary>Smallest annual home premium, in cedis.</summary>
    public const decimal HomeMinimumPremium = 150.00m;

    // ---- Personal accident (WORK_NATURE CLR clerical, NONCLR non-clerical) ------------------------------------

    /// <summary>Per class: annual rate on the death / permanent disablement sum insured, on the weekly temporary
    /// disablement benefit, and on the medical expenses benefit.</summary>
    public sealed record PaClass(decimal DeathRate, decimal TemporaryDisablementRate, decimal MedicalRate);

    public static readonly IReadOnlyDictionary<string, PaClass> PaClasses = new Dictionary<string, PaClass>(StringComparer.OrdinalIgnoreCase)
    {
        ["CLR"] = new PaClass(0.0015m, 0.10m, 0.020m),
        ["NONCLR"] = new PaClass(0.0035m, 0.25m, 0.040m),
    };

    /// <summary>Weekly temporary disablement benefit = this share of the sum insured, up to the cap.</summary>
    public const decimal PaWeeklyBenefitShare = 0.01m;
    public const decimal PaWeeklyBenefitCap = 2000.00m;

    /// <summary>Medical expenses benefit = this share of the sum insured, up to the cap.</summary>
    public const decimal PaMedicalShare = 0.10m;
    public const decimal PaMedicalCap = 10000.00m;

    public const decimal PaMinimumSumInsured = 1000.00m;
    public const decimal PaMaximumSumInsured = 1000000.00m;
    public const decimal PaMinimumPremium = 50.00m;

    // ---- Travel (single trip, TRAVEL_TYPE "ST") ---------------------------------------------------------------

    /// <summary>Per destination zone: the currency of cover and premium, the medical benefit, and countries it does not cover.</summary>
    public sealed record TravelZone(string Currency, decimal Benefit, string[] ExcludedCountries);

    public static readonly IReadOnlyDictionary<string, TravelZone> TravelZones = new Dictionary<string, TravelZone>(StringComparer.OrdinalIgnoreCase)
    {
        ["EUR"] = new TravelZone("EUR", 30000.00m, Array.Empty<string>()),
        ["STDT"] = new TravelZone("USD", 50000.00m, Array.Empty<string>()),
        ["WORLD-P"] = new TravelZone("USD", 100000.00m, Array.Empty<string>()),
        ["WORLD-E"] = new TravelZone("USD", 50000.00m, new[] { "UNITED STATES", "UNITED STATES OF AMERICA", "USA", "CANADA" }),
    };

    /// <summary>Trip length bands (longest trip in each band, in days) and the adult premium per zone for each band, in the zone's currency.</summary>
    public static readonly int[] TravelBandDays = { 7, 10, 15, 21, 31, 45, 62, 92, 180, 365 };

    public static readonly IReadOnlyDictionary<string, decimal[]> TravelBandPremiums = new Dictionary<string, decimal[]>(StringComparer.OrdinalIgnoreCase)
    {
        ["EUR"] = new[] { 20m, 24m, 30m, 38m, 48m, 62m, 80m, 110m, 170m, 260m },
        ["STDT"] = new[] { 30m, 35m, 42m, 50m, 60m, 75m, 95m, 130m, 200m, 300m },
        ["WORLD-P"] = new[] { 45m, 55m, 68m, 85m, 105m, 135m, 175m, 240m, 370m, 560m },
        ["WORLD-E"] = new[] { 28m, 34m, 42m, 52m, 66m, 86m, 110m, 150m, 230m, 350m },
    };

    /// <summary>Age loadings: the traveller's age up to MaxAge pays Factor times the band premium; older travellers are declined.</summary>
    public static readonly (int MaxAge, decimal Factor)[] TravelAgeLoadings = { (65, 1.00m), (75, 1.50m), (80, 2.00m) };
    public const int TravelMinimumAge = 18;
    public const int StudentMaximumAge = 40;

    /// <summary>Loading for travellers going to work abroad (OCCUPATION "Worker").</summary>
    public const decimal TravelWorkerLoading = 0.20m;

    /// <summary>Each dependent under 18 travelling with the insured pays this share of the adult premium.</summary>
    public const decimal TravelDependentShare = 0.50m;
    public const int TravelDependentMaximumAge = 17;

    // ---- Agents -----------------------------------------------------------------------------------------------

    /// <summary>Commission of the agent or broker who sold a paid policy, on its premium in cedis.</summary>
    public static readonly IReadOnlyDictionary<string, decimal> CommissionRates = new Dictionary<string, decimal>(StringComparer.OrdinalIgnoreCase)
    {
        ["MP01"] = 0.125m,
        ["MP02"] = 0.050m,
        ["MP03"] = 0.100m,
        ["HP01"] = 0.200m,
        ["TR01"] = 0.150m,
        ["PA01"] = 0.200m,
    };
}
