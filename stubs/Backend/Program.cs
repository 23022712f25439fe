// Stands in for the insurer's server: eportalbackend (policies, premiums, payments) and authserver (accounts,
// tokens), on 127.0.0.1, data in memory. Start it with
//     dotnet run --project stubs/Backend -- --urls http://127.0.0.1:5080
// (or PORT=5080; http://127.0.0.1:5080 when neither is given) and point the app at it with MIROVIO_SERVER=http://127.0.0.1:5080/ .
// Tests host it in-process with BackendServer.Start() and drive what no app screen can (a payment) with its static hooks.

using Microsoft.AspNetCore.Hosting.Server;
using Microsoft.AspNetCore.Hosting.Server.Features;

namespace MiroVio.Backend;

public static class Program
{
    public static void Main(string[] args)
    {
        BackendServer.Create(args, null).Run();
    }
}

public static class BackendServer
{
    public const string DefaultUrl = "http://127.0.0.1:5080";

    /// <summary>Builds the server. url null: --urls, else the PORT setting on 127.0.0.1, else DefaultUrl.</summary>
    public static WebApplication Create(string[] args, string url)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory,
        });
        if (url == null && string.IsNullOrEmpty(builder.Configuration["urls"]))
        {
            var port = builder.Configuration["PORT"];
            url = string.IsNullOrEmpty(port) ? DefaultUrl : $"http://127.0.0.1:{port}";
        }
        if (url != null)
        {
            builder.WebHost.UseUrls(url);
        }
        builder.Logging.AddFilter("Microsoft", LogLevel.Warning);
        builder.Services.ConfigureHttpJsonOptions(options =>
        {
            options.SerializerOptions.PropertyNamingPolicy = null;
            options.SerializerOptions.DictionaryKeyPolicy = null;
            options.SerializerOptions.Converters.Add(new PlainDateTimeConverter());
        });

        var store = new Store(Lov.Load<Lov>("lov.json"), Lov.Load<List<StaffSeed>>("staff.json"));
        builder.Services.AddSingleton(store);

        var app = builder.Build();
        store.Log = app.Services.GetRequiredService<ILoggerFactory>().CreateLogger("MiroVio.Backend");
        Store.Current = store;

        // The app appends paths with and without a final "/" (api/servicerisk/lov/ + an empty code).
        app.Use((context, next) =>
        {
            var path = context.Request.Path.Value;
            if (path != null && path.Length > 1 && path.EndsWith('/'))
            {
                context.Request.Path = path.TrimEnd('/');
            }
            return next(context);
        });
        app.UseRouting();

        // A fault answers the app's way, as JSON with state false (its POST helper reads the body whatever the status).
        app.Use(async (context, next) =>
        {
            try
            {
                await next(context);
            }
            catch (Exception ex) when (!context.Response.HasStarted)
            {
                store.Log?.LogError(ex, "Request {Path} failed", context.Request.Path);
                context.Response.Clear();
                context.Response.StatusCode = 500;
                await context.Response.WriteAsJsonAsync(new { state = false, message = "The server could not handle the request." });
            }
        });

        var auth = app.MapGroup("/authserver");
        AuthEndpoints.Map(auth);
        var portal = app.MapGroup("/eportalbackend");
        LovEndpoints.Map(portal);
        QuoteEndpoints.Map(portal);
        PaymentEndpoints.Map(portal);
        PolicyEndpoints.Map(portal);
        ServiceEndpoints.Map(portal);
        Pages.Map(app, auth, portal);
        return app;
    }

    /// <summary>Starts a server in-process with fresh data (port 0: a free loopback port) and returns it with its
    /// base address, ending in "/", ready for MIROVIO_SERVER. The hooks below act on the server started last.</summary>
    public static (WebApplication App, string BaseAddress) Start(string url = "http://127.0.0.1:0")
    {
        var app = Create(Array.Empty<string>(), url);
        app.StartAsync().GetAwaiter().GetResult();
        var address = app.Services.GetRequiredService<IServer>().Features.Get<IServerAddressesFeature>().Addresses.First();
        return (app, address.TrimEnd('/') + "/");
    }

    // ---- Test hooks: what a person does outside the app (pays at the gateway, reads an SMS, clicks a mail link) -----

    static Store Current => Store.Current ?? throw new InvalidOperationException("No backend server has been started.");

    /// <summary>The checkouts created so far (ids, oldest first) that are not paid.</summary>
    public static IReadOnlyList<string> PendingCheckouts()
    {
        lock (Current.Gate)
        {
            return Current.Checkouts.Where(c => !c.Paid).Select(c => c.Id).ToList();
        }
    }

    /// <summary>Pays checkout checkoutId at the gateway (the amount the checkout asked for).
    /// Its status then answers ResponseCode "0000", Status "Success". False when there is no such checkout.</summary>
    public static bool MarkCheckoutPaid(string checkoutId)
    {
        var store = Current;
        lock (store.Gate)
        {
            var checkout = store.Checkouts.FirstOrDefault(c => c.Id == checkoutId);
            if (checkout == null)
            {
                return false;
            }
            if (!checkout.Paid)
            {
                checkout.Paid = true;
                checkout.PaidAt = DateTime.Now;
                checkout.PaidAmount = checkout.TotalAmount;
                checkout.TransactionId = Guid.NewGuid().ToString("N").Substring(0, 20);
                checkout.ExternalTransactionId = Random.Shared.NextInt64(10_000_000_000, 99_999_999_999).ToString();
                checkout.StatusId = store.Next("payment-status");
                store.Log?.LogInformation("[gateway] checkout {Id} paid: GHS {Amount}", checkout.Id, Text.Amount(checkout.PaidAmount));
            }
            return true;
        }
    }

    /// <summary>Pays the checkout last logged for policy policyId (PH_SYS_ID); returns its id, or null when none was logged.</summary>
    public static string MarkPolicyPaid(int policyId)
    {
        string id;
        lock (Current.Gate)
        {
            var policy = Current.Policy(policyId);
            id = policy == null ? null : Current.CheckoutFor(policy)?.Id;
        }
        return id != null && MarkCheckoutPaid(id) ? id : null;
    }

    /// <summary>The last one-time code sent to the user named (user name, e-mail address or phone number), or null.</summary>
    public static string LastCode(string userName)
    {
        lock (Current.Gate)
        {
            var user = Current.FindUser(userName);
            return user == null ? null : Current.Codes.LastOrDefault(c => c.Uuid == user.Uuid)?.Code;
        }
    }

    /// <summary>Every SMS and e-mail the server has sent (the SMS gateway and mail server stand-ins), oldest first.</summary>
    public static IReadOnlyList<OutboxMessage> Outbox()
    {
        lock (Current.Gate)
        {
            return Current.Outbox.ToList();
        }
    }

    /// <summary>Makes a registered user an agent (AGT), broker (BRKR), administrator (ADM) or customer (CUST).</summary>
    public static bool SetChannel(string userName, string channel, string agencyCode = null, string branch = null)
    {
        lock (Current.Gate)
        {
            var user = Current.FindUser(userName);
            if (user == null)
            {
                return false;
            }
            user.Channel = channel;
            user.AgencyCode = agencyCode ?? user.AgencyCode;
            user.Branch = branch ?? user.Branch;
            return true;
        }
    }

    /// <summary>Stores a notification the app can fetch with api/notification/{id} (a push carries the id); returns the id.</summary>
    public static int AddNotification(string title, string message, string image = null)
    {
        lock (Current.Gate)
        {
            var notice = new Notice { Id = Current.Next("notice"), NOT_TITLE = title, NOT_MESSAGE = message, NOT_IMAGE = image };
            Current.Notices.Add(notice);
            return notice.Id;
        }
    }
}
