// Stands in for the insurer's lists of values under eportalbackend/api/*/lov: bare JSON arrays of {CODE, NAME}
// (one envelope: destinationcategory/travel/{code}), read from Data/lov.json. Anonymous, as the app calls them.

namespace MiroVio.Backend;

public static class LovEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapGet("/api/products/motor/lov", (Store s) => Items(s.Lov.products.Where(p => s.Lov.motorProducts.Contains(p.CODE))));
        portal.MapGet("/api/servicerisk/lov/{product?}", (Store s, string product) => Items(ServiceRisks(s.Lov, product)));
        portal.MapGet("/api/motorrisk/lov", (Store s) => Items(s.Lov.motorRisks));
        portal.MapGet("/api/makemodel/lov", (Store s) => Items(s.Lov.vehicleMakes));
        portal.MapGet("/api/currency/lov", (Store s) => Items(s.Lov.currencies));
        portal.MapGet("/api/riskcovers/lov/{product}", (Store s, string product) => Items(IsHome(product) ? s.Lov.homeCovers : new List<Lov.Item>()));
        portal.MapGet("/api/risk/lov/{product?}", (Store s, string product) => Items(Risks(s.Lov, product)));
        portal.MapGet("/api/travelcategory/lov", (Store s) => Items(s.Lov.travelCategories));
        portal.MapGet("/api/destinationcategory/lov", (Store s) => Items(s.Lov.destinationCategories.Values.SelectMany(v => v)));
        portal.MapGet("/api/destinationcategory/travel/{category?}", (Store s, string category) =>
        {
            var found = s.Lov.destinationCategories.FirstOrDefault(d => Text.Same(d.Key, category)).Value;
            return Results.Json(new
            {
                state = found != null,
                message = found != null ? "" : $"No destinations for travel category {category}.",
                data = Items(found ?? new List<Lov.Item>()),
            });
        });
        portal.MapGet("/api/office/lov", (Store s) => Items(s.Lov.offices.Where(o => o.PICKUP).Select(o => new Lov.Item { CODE = o.CODE, NAME = o.NAME })));
        portal.MapGet("/api/office", (Store s) => s.Lov.offices.Select(o => new
        {
            OFF_CODE = o.CODE,
            OFF_NAME = o.NAME,
            OFF_DESC = o.NAME,
            OFF_CHANEL = o.PICKUP ? "BRANCH" : "ONLINE",
            OFF_ADDRESS1 = o.ADDRESS,
            OFF_PHYSICAL_LOCAT = o.ADDRESS,
            OFF_PHONE = o.PHONE,
            OFF_MOBILE = o.PHONE,
            OFF_EMAIL = o.EMAIL,
            OFF_CLAIM_EMAIL = o.EMAIL,
            OFF_POLICY_EMAIL = o.EMAIL,
            OFF_STATUS = "A",
        }).ToList());
    }

    static List<Lov.Item> Items(IEnumerable<Lov.Item> items)
    {
        return items.Select(i => new Lov.Item { CODE = i.CODE, NAME = i.NAME }).ToList();
    }

    static IEnumerable<Lov.Item> ServiceRisks(Lov lov, string product)
    {
        var codes = lov.serviceRisks.FirstOrDefault(r => Text.Same(r.Key, product)).Value;
        return codes == null ? Enumerable.Empty<Lov.Item>() : lov.motorRisks.Where(r => codes.Contains(r.CODE));
    }

    /// <summary>RISK_LOV per product: the uses of a motor cover, the home covers, the destinations, the classes of work.</summary>
    static IEnumerable<Lov.Item> Risks(Lov lov, string product)
    {
        if (product == null)
        {
            return Enumerable.Empty<Lov.Item>();
        }
        if (product.StartsWith("M", StringComparison.OrdinalIgnoreCase))
        {
            return ServiceRisks(lov, product);
        }
        if (IsHome(product))
        {
            return lov.homeCovers;
        }
        if (product.StartsWith("T", StringComparison.OrdinalIgnoreCase))
        {
            return lov.destinationCategories.TryGetValue("ST", out var zones) ? zones : Enumerable.Empty<Lov.Item>();
        }
        if (product.StartsWith("P", StringComparison.OrdinalIgnoreCase))
        {
            return lov.workNatures;
        }
        return Enumerable.Empty<Lov.Item>();
    }

    /// <summary>The home owners product: FP01 in the app's cover list URL, HP01 on the policies.</summary>
    static bool IsHome(string product)
    {
        return Text.Same(product, "FP01") || Text.Same(product, "HP01");
    }
}
