// Stands in for the insurer's customer services: claims, feedback, quote requests for other products, roadside
// assistance (the request is kept with its position), notifications, and the app version check
// (the current version comes from the MIROVIO_APP_VERSION setting).

using System.Globalization;

namespace MiroVio.Backend;

public static class ServiceEndpoints
{
    public static void Map(RouteGroupBuilder portal)
    {
        portal.MapGet("/api/claims/customer/{clientId?}", CustomerClaims);
        portal.MapGet("/api/claims", AllClaims);
        portal.MapPost("/api/claims/save", SaveClaim);
        portal.MapPost("/api/feedback/save", SaveFeedback);
        portal.MapPost("/api/requestquote/save", SaveQuoteRequest);
        portal.MapPost("/api/location/send_location", SendLocation);
        portal.MapGet("/api/notification/{id?}", Notification);
        portal.MapGet("/api/mobileversion/check/{version?}/{platform?}", CheckVersion);
    }

    // GET api/claims/customer/{clientId}  ->  [CLAIMS], newest first
    static IResult CustomerClaims(Store store, string clientId)
    {
        lock (store.Gate)
        {
            return Results.Json(store.Claims.Where(c => clientId != null && c.CLIENT_ID == clientId).OrderByDescending(c => c.SYS_ID).ToList());
        }
    }

    // GET api/claims  ->  [CLAIMS] of every customer
    static IResult AllClaims(Store store)
    {
        lock (store.Gate)
        {
            return Results.Json(store.Claims.OrderByDescending(c => c.SYS_ID).ToList());
        }
    }

    // POST api/claims/save  CLAIMS  ->  ClaimsPostReturnJson {state, message, data: {SYS_ID, STATUS}}
    static async Task<IResult> SaveClaim(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        IResult Fail(string message)
        {
            return Results.Json(new { state = false, message, data = (object)null });
        }
        var product = b.Str("PRODUCT_CODE")?.ToUpperInvariant();
        if (b.Str("PERSON_NAME") == null || Text.Phone(b.Str("PERSON_TEL")) == null)
        {
            return Fail("Please enter the claimant's name and phone number.");
        }
        if (product == null)
        {
            return Fail("Please select a product type.");
        }
        if (product.StartsWith("M") && b.Str("VEH_REG_NO") == null)
        {
            return Fail("Please provide the vehicle registration number.");
        }
        if (b.Str("CLM_DESC") == null)
        {
            return Fail("Please describe the incident.");
        }
        lock (store.Gate)
        {
            var polNo = b.Str("POL_NO");
            var policy = polNo == null ? null : store.Policies.FirstOrDefault(p => Text.Same(p.PH_POL_NO, polNo));
            if (polNo != null && policy == null)
            {
                return Fail($"There is no policy {polNo}.");
            }
            if (policy != null && (b.Date("CLAIM_DATE") ?? DateTime.Today) > policy.PH_TO_DATE)
            {
                return Fail($"Policy {polNo} had expired on {Text.Day(policy.PH_TO_DATE)}.");
            }
            var claim = new Claim
            {
                SYS_ID = store.Next("claim"),
                PERSON_NAME = b.Str("PERSON_NAME"),
                PERSON_EMAIL = b.Str("PERSON_EMAIL"),
                PERSON_TEL = Text.Phone(b.Str("PERSON_TEL")),
                PRODUCT_CODE = product,
                PRODUCT_NAME = policy?.PH_PRD_NAME ?? store.Lov.Product(product),
                SUB_PROD_CODE = b.Str("SUB_PROD_CODE") ?? policy?.PH_RSK_CODE,
                SUB_PROD_NAME = b.Str("SUB_PROD_NAME") ?? policy?.PH_RSK_NAME,
                POLH_CUST_CODE = b.Str("POLH_CUST_CODE"),
                VEH_REG_NO = b.Str("VEH_REG_NO")?.ToUpperInvariant(),
                CLAIM_DATE = b.Date("CLAIM_DATE") ?? DateTime.Now,
                POL_NO = policy?.PH_POL_NO ?? polNo,
                CLM_DESC = b.Str("CLM_DESC"),
                CLIENT_ID = b.Str("CLIENT_ID") ?? policy?.PH_CLIENT_ID?.ToString(CultureInfo.InvariantCulture),
                CLAIM_STATUS = "NEW",
                PROC_STATUS = "PENDING",
                PLATFORM = b.Str("PLATFORM"),
            };
            store.Claims.Add(claim);
            var reference = $"CLM/{DateTime.Now:yyyy}/{claim.SYS_ID:D6}";
            store.Log?.LogInformation("[claims] {Reference} from {Name}: {Description}", reference, claim.PERSON_NAME, claim.CLM_DESC);
            if (claim.PERSON_EMAIL != null)
            {
                store.Email(claim.PERSON_EMAIL, $"Your claim {reference}", $"Dear {claim.PERSON_NAME}, we have received your {claim.PRODUCT_NAME} claim {reference}. A claims officer will contact you on {claim.PERSON_TEL}.");
            }
            return Results.Json(new { state = true, message = $"Your claim has been received. Reference: {reference}.", data = new { claim.SYS_ID, STATUS = claim.PROC_STATUS } });
        }
    }

    // POST api/feedback/save  Feedback {Status, Message, ContactNumber, EmailAddress}  ->  {state, message, data: {SYS_ID, STATUS}}
    static async Task<IResult> SaveFeedback(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        if (b.Str("Message") == null)
        {
            return Results.Json(new { state = false, message = "Please write your feedback.", data = (object)null });
        }
        lock (store.Gate)
        {
            var entry = new FeedbackEntry
            {
                SYS_ID = store.Next("feedback"),
                Status = b.Str("Status") ?? "U",
                Message = b.Str("Message"),
                ContactNumber = Text.Phone(b.Str("ContactNumber")),
                EmailAddress = b.Str("EmailAddress"),
                Received = DateTime.Now,
            };
            store.Feedback.Add(entry);
            store.Log?.LogInformation("[feedback] {Id} from {Contact}: {Message}", entry.SYS_ID, entry.EmailAddress ?? entry.ContactNumber, entry.Message);
            return Results.Json(new { state = true, message = "Thank you for your feedback.", data = new { entry.SYS_ID, STATUS = "RECEIVED" } });
        }
    }

    // POST api/requestquote/save  INS_QT_REQUEST  ->  ReturnJson<int> {state, message, data: SYS_ID}
    static async Task<IResult> SaveQuoteRequest(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        var name = b.Str("FULL_NAME");
        var contact = Text.Phone(b.Str("CONTACT_NO"));
        if (name == null || contact == null)
        {
            return Results.Json(new { state = false, message = "Please enter your name and phone number.", data = 0 });
        }
        if (b.Str("REQ_DETAILS") == null)
        {
            return Results.Json(new { state = false, message = "Please tell us what you would like to insure.", data = 0 });
        }
        lock (store.Gate)
        {
            var entry = new QuoteRequest
            {
                SYS_ID = store.Next("quote-request"),
                FULL_NAME = name,
                CONTACT_NO = contact,
                EMAIL = b.Str("EMAIL"),
                REQ_DATE = b.Date("REQ_DATE") ?? DateTime.UtcNow,
                REQ_DETAILS = b.Str("REQ_DETAILS"),
                SUM_ASSURED = b.Dec("SUM_ASSURED"),
                DURATION_WKS = b.Dec("DURATION_WKS"),
                REQ_STATUS = "U",
                PROD_NAME = b.Str("PROD_NAME") ?? "insurance",
            };
            store.QuoteRequests.Add(entry);
            store.Log?.LogInformation("[quote request] {Id} {Product} for {Name} ({Contact})", entry.SYS_ID, entry.PROD_NAME, name, contact);
            return Results.Json(new
            {
                state = true,
                message = $"Thank you {name}. Your request for a {entry.PROD_NAME} quote (reference {entry.SYS_ID}) has been received; we will call you on {contact}.",
                data = entry.SYS_ID,
            });
        }
    }

    // POST api/location/send_location  LocationData  ->  PostReturnJson {state, message, data: null}
    static async Task<IResult> SendLocation(HttpRequest request, Store store)
    {
        var b = await Body.ReadAsync(request);
        var latitude = b.Double("Latitude");
        var longitude = b.Double("Longitude");
        if (latitude is null or < -90 or > 90 || longitude is null or < -180 or > 180 || (latitude == 0 && longitude == 0))
        {
            return Results.Json(new { state = false, message = "Your location could not be read.", data = (object)null });
        }
        lock (store.Gate)
        {
            var entry = new RoadsideRequest
            {
                Id = store.Next("roadside"),
                Latitude = latitude.Value,
                Longitude = longitude.Value,
                FullName = b.Str("FullName"),
                Email = b.Str("Email"),
                PhoneNumber = Text.Phone(b.Str("PhoneNumber")),
                Received = DateTime.Now,
            };
            store.Roadside.Add(entry);
            store.Log?.LogInformation("[roadside] {Id} {Name} ({Phone}) at {Latitude},{Longitude}", entry.Id, entry.FullName, entry.PhoneNumber,
                latitude.Value.ToString("F5", CultureInfo.InvariantCulture), longitude.Value.ToString("F5", CultureInfo.InvariantCulture));
            return Results.Json(new { state = true, message = "Your request has been received.", data = (object)null });
        }
    }

    // GET api/notification/{id}  ->  NotificationResponse {state, message, data: {NOT_TITLE, NOT_MESSAGE, NOT_IMAGE ("" when none), Id}}
    static IResult Notification(Store store, string id)
    {
        lock (store.Gate)
        {
            var notice = int.TryParse(id, out var n) ? store.Notices.FirstOrDefault(x => x.Id == n) : null;
            if (notice == null)
            {
                return Results.Json(new { state = false, message = $"Notification {id} was not found.", data = (object)null });
            }
            return Results.Json(new { state = true, message = "", data = new { notice.NOT_TITLE, notice.NOT_MESSAGE, NOT_IMAGE = notice.NOT_IMAGE ?? "", notice.Id } });
        }
    }

    // GET api/mobileversion/check/{version}/{platform}  ->  VersionReturn {state, message, data: {latest_version, version_name, new_in_version}}
    static IResult CheckVersion(IConfiguration configuration, string version, string platform)
    {
        var setting = Environment.GetEnvironmentVariable("MIROVIO_APP_VERSION") ?? configuration["MIROVIO_APP_VERSION"] ?? "1";
        if (!decimal.TryParse(setting, NumberStyles.Number, CultureInfo.InvariantCulture, out var latest))
        {
            return Results.Json(new { state = false, message = $"The server's MIROVIO_APP_VERSION ({setting}) is not a number.", data = (object)null });
        }
        var notes = Environment.GetEnvironmentVariable("MIROVIO_APP_VERSION_NOTES") ?? configuration["MIROVIO_APP_VERSION_NOTES"] ?? "";
        var known = decimal.TryParse(version, NumberStyles.Number, CultureInfo.InvariantCulture, out var current);
        var update = known && current < latest;
        return Results.Json(new
        {
            state = known,
            message = !known ? $"{version} is not a version number." : update ? $"Version {setting} of the app is available for {platform}." : "The app is up to date.",
            data = new { latest_version = latest, version_name = setting, new_in_version = notes },
        });
    }
}
