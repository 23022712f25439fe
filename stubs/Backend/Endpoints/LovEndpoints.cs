// Stands in for the insurer's lists of values under eportalbackend/api/*/lov: bare JSON arrays of {CODE, NAME}
// (one envelope: destinationcategory/travel/{code}), read from Data/lov.json. Anonymous, as the app calls them.

namespace MiroVio.Backend;

public static class LovEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapGet("/api/products/motor/lov", (Store s) => Items(s.Lov.products.Where(p => s.Lov.motorProducts.Contains(p.CODE))));
        portal.MapGet("/api/servicerisk/lov/{product?}", (Store s, string product) => Items(ServiceRisks(s.Lov, product)));
        portal.MapGet("/api/currency/lov", (Store s) => Items(s.Lov.currencies));
        portal.MapGet("/api/riskcovers/lov/{product}", (Store s, string product) => Items(IsHome(product) ? s.Lov.homeCovers : new List<Lov.Item>()));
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

    /// <summary>The home owners product: FP01 in the app's cover list URL, HP01 on the policies.</summary>
    static bool IsHome(string product)
    {
        return Text.Same(product, "FP01") || Text.Same(product, "HP01");
    }
}
