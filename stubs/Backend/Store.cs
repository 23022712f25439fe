// Stands in for the insurer's server: its database, kept in memory. The wire-shaped classes below carry the column
// names the app's models read (INS_POLICY_HEAD, INS_QUOTE_HEADER, CLAIMS, ...); members marked [JsonIgnore] are the
// server's own bookkeeping. Every read and write of the store holds Gate.

using System.Security.Cryptography;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace MiroVio.Backend;

public sealed class Store
{
    /// <summary>The store of the server started last (the test hooks act on it).</summary>
    public static Store Current { get; internal set; }

    public readonly object Gate = new object();
    public Lov Lov { get; }
    public ILogger Log { get; set; }

    public readonly List<User> Users = new List<User>();
    public readonly Dictionary<string, Token> Tokens = new Dictionary<string, Token>();
    public readonly List<OneTimeCode> Codes = new List<OneTimeCode>();
    public readonly List<QuoteHeader> Quotes = new List<QuoteHeader>();
    public readonly List<PolicyHead> Policies = new List<PolicyHead>();
    public readonly List<BillingRecord> Billing = new List<BillingRecord>();
    public readonly List<Checkout> Checkouts = new List<Checkout>();
    public readonly List<Claim> Claims = new List<Claim>();
    public readonly List<FeedbackEntry> Feedback = new List<FeedbackEntry>();
    public readonly List<QuoteRequest> QuoteRequests = new List<QuoteRequest>();
    public readonly List<RoadsideRequest> Roadside = new List<RoadsideRequest>();
    public readonly List<Notice> Notices = new List<Notice>();
    public readonly List<OutboxMessage> Outbox = new List<OutboxMessage>();

    readonly Dictionary<string, int> _sequences = new Dictionary<string, int>();

    public Store(Lov lov, IEnumerable<StaffSeed> staff)
    {
        Lov = lov;
        foreach (var seed in staff)
        {
            var user = new User
            {
                Uuid = Next("user"),
                Id = Guid.NewGuid().ToString(),
                FirstName = seed.firstName,
                LastName = seed.lastName,
                Email = seed.email,
                Phone = Text.Phone(seed.phoneNumber),
                UserName = seed.email ?? Text.Phone(seed.phoneNumber),
                PasswordHash = Passwords.Hash(seed.password),
                Gender = seed.gender,
                BirthDate = seed.birthDate,
                Channel = seed.channel,
                Branch = seed.branch,
                AgencyCode = seed.agencyCode,
                EmailConfirmed = true,
                PhoneConfirmed = true,
            };
            Users.Add(user);
        }
    }

    /// <summary>Next number of a sequence (users start at 1001, everything else at 1).</summary>
    public int Next(string sequence)
    {
        _sequences.TryGetValue(sequence, out var last);
        if (last == 0 && sequence == "user")
        {
            last = 1000;
        }
        _sequences[sequence] = last + 1;
        return last + 1;
    }

    // ---- Messages: the SMS gateway and the mail server stand-ins write to the log and keep what they sent ----------

    public void Sms(string phone, string text)
    {
        Outbox.Add(new OutboxMessage("sms", phone, text));
        Log?.LogInformation("[sms] to {Phone}: {Text}", phone, text);
    }

    public void Email(string address, string subject, string text)
    {
        Outbox.Add(new OutboxMessage("email", address, text));
        Log?.LogInformation("[email] to {Address}: {Subject}\n{Text}", address, subject, text);
    }

    /// <summary>Sends to the e-mail address when the user has one, else by SMS.</summary>
    public void Tell(User user, string subject, string text)
    {
        if (!string.IsNullOrEmpty(user.Email))
        {
            Email(user.Email, subject, text);
        }
        else
        {
            Sms(user.Phone, text);
        }
    }

    // ---- Users and tokens -----------------------------------------------------------------------------------------

    /// <summary>The user a sign-in name stands for: the user name, the e-mail address or the phone number.</summary>
    public User FindUser(string name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return null;
        }
        var phone = Text.Phone(name);
        return Users.FirstOrDefault(u => Text.Same(u.UserName, name))
            ?? Users.FirstOrDefault(u => Text.Same(u.Email, name))
            ?? (phone != null && phone.Length >= 9 ? Users.FirstOrDefault(u => u.Phone == phone) : null);
    }

    public User FindUser(int uuid)
    {
        return Users.FirstOrDefault(u => u.Uuid == uuid);
    }

    public Token Issue(User user, TimeSpan lifetime)
    {
        var token = new Token(Convert.ToBase64String(RandomNumberGenerator.GetBytes(32)).TrimEnd('=').Replace('+', '-').Replace('/', '_'),
            user.Uuid, DateTime.UtcNow.Add(lifetime));
        Tokens[token.Value] = token;
        return token;
    }

    /// <summary>The user of the request's "Authorization: Bearer" token, or null when it is missing, unknown or expired.</summary>
    public User Bearer(HttpRequest request)
    {
        var header = request.Headers.Authorization.ToString();
        if (!header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase))
        {
            return null;
        }
        var value = header.Substring(7).Trim();
        if (!Tokens.TryGetValue(value, out var token) || token.Expires < DateTime.UtcNow)
        {
            return null;
        }
        return FindUser(token.Uuid);
    }

    public PolicyHead Policy(int? id)
    {
        return id.HasValue ? Policies.FirstOrDefault(p => p.PH_SYS_ID == id.Value) : null;
    }

    public Checkout CheckoutFor(PolicyHead policy)
    {
        var token = policy.INS_PAYMENT_LOG.OrderByDescending(l => l.PL_SYS_ID).Select(l => l.PL_TOKEN).FirstOrDefault();
        return Checkouts.FirstOrDefault(c => c.Id == token);
    }
}

public static class Passwords
{
    const int Iterations = 20000;

    public static string Hash(string password)
    {
        var salt = RandomNumberGenerator.GetBytes(16);
        var hash = Rfc2898DeriveBytes.Pbkdf2(password ?? "", salt, Iterations, HashAlgorithmName.SHA256, 32);
        return $"pbkdf2-sha256${Iterations}${Convert.ToBase64String(salt)}${Convert.ToBase64String(hash)}";
    }

    public static bool Verify(string password, string stored)
    {
        var parts = stored?.Split('$');
        if (parts == null || parts.Length != 4 || password == null)
        {
            return false;
        }
        var iterations = int.Parse(parts[1]);
        var salt = Convert.FromBase64String(parts[2]);
        var expected = Convert.FromBase64String(parts[3]);
        var actual = Rfc2898DeriveBytes.Pbkdf2(password, salt, iterations, HashAlgorithmName.SHA256, expected.Length);
        return CryptographicOperations.FixedTimeEquals(actual, expected);
    }

    /// <summary>A password for a reset: 10 characters, letters, digits and one sign.</summary>
    public static string Generate()
    {
        const string letters = "ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnpqrstuvwxyz23456789";
        var chars = Enumerable.Range(0, 9).Select(_ => letters[RandomNumberGenerator.GetInt32(letters.Length)]).ToArray();
        return new string(chars) + "#";
    }
}

// ---- Data the server ships (Data/lov.json, Data/staff.json) ---------------------------------------------------------

public sealed class Lov
{
    public sealed class Item
    {
        public string CODE { get; set; }
        public string NAME { get; set; }
    }

    public sealed class Office
    {
        public string CODE { get; set; }
        public string NAME { get; set; }
        public bool PICKUP { get; set; }
    }

    public List<Item> products { get; set; } = new List<Item>();
    public List<string> motorProducts { get; set; } = new List<string>();
    public List<Item> motorRisks { get; set; } = new List<Item>();
    public Dictionary<string, List<string>> serviceRisks { get; set; } = new Dictionary<string, List<string>>();
    public List<Item> cubicCapacities { get; set; } = new List<Item>();
    public List<Item> currencies { get; set; } = new List<Item>();
    public List<Item> homeCovers { get; set; } = new List<Item>();
    public List<Item> workNatures { get; set; } = new List<Item>();
    public Dictionary<string, List<Item>> destinationCategories { get; set; } = new Dictionary<string, List<Item>>();
    public List<Office> offices { get; set; } = new List<Office>();

    public static string Name(IEnumerable<Item> list, string code)
    {
        return list.FirstOrDefault(i => Text.Same(i.CODE, code))?.NAME;
    }

    public string Product(string code)
    {
        return Name(products, code) ?? code;
    }

    static readonly JsonSerializerOptions FileOptions = new JsonSerializerOptions
    {
        PropertyNameCaseInsensitive = true,
        ReadCommentHandling = JsonCommentHandling.Skip,
        AllowTrailingCommas = true,
    };

    /// <summary>Reads Data/name beside the assembly, or the copy embedded in it.</summary>
    public static T Load<T>(string name)
    {
        var folder = Path.GetDirectoryName(typeof(Lov).Assembly.Location) ?? AppContext.BaseDirectory;
        var path = Path.Combine(folder, "Data", name);
        if (File.Exists(path))
        {
            return JsonSerializer.Deserialize<T>(File.ReadAllText(path), FileOptions);
        }
        using var stream = typeof(Lov).Assembly.GetManifestResourceStream("MiroVio.Backend.Data." + name)
            ?? throw new FileNotFoundException("Data file missing", path);
        return JsonSerializer.Deserialize<T>(stream, FileOptions);
    }
}

public sealed class StaffSeed
{
    public string firstName { get; set; }
    public string lastName { get; set; }
    public string email { get; set; }
    public string phoneNumber { get; set; }
    public string password { get; set; }
    public string gender { get; set; }
    public DateTime birthDate { get; set; }
    public string channel { get; set; }
    public string branch { get; set; }
    public string agencyCode { get; set; }
}

// ---- Accounts ---------------------------------------------------------------------------------------------------------

public sealed class User
{
    public int Uuid { get; set; }
    public string Id { get; set; }
    public string UserName { get; set; }
    public string Email { get; set; }
    public string Phone { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string Gender { get; set; }
    public DateTime BirthDate { get; set; }
    public string Occupation { get; set; }
    public string Address { get; set; }
    public string Channel { get; set; }
    public string Branch { get; set; }
    public string AgencyCode { get; set; }
    public string ProfilePicture { get; set; }
    public string Platform { get; set; }
    public bool TwoFactor { get; set; }
    public bool EmailConfirmed { get; set; }
    public bool PhoneConfirmed { get; set; }
    public string EmailCode { get; set; }
    public string PasswordHash { get; set; }

    public string FullName => $"{FirstName} {LastName}".Trim();

    /// <summary>Confirmed = the e-mail address is confirmed, or, for a user without one, the phone number is.</summary>
    public bool AccountConfirmed => string.IsNullOrEmpty(Email) ? PhoneConfirmed : EmailConfirmed;

    /// <summary>The user as USER_INFO / ReturnUserData read it.</summary>
    public object Wire()
    {
        return new
        {
            id = Id,
            uuid = Uuid,
            userName = UserName,
            email = Email,
            emailConfirmed = AccountConfirmed,
            phoneNumber = Phone,
            firstName = FirstName,
            lastName = LastName,
            gender = Gender,
            birthDate = BirthDate,
            occupation = Occupation,
            address = Address,
            channel = Channel,
            branch = Branch,
            agencyCode = AgencyCode,
            profilePicture = ProfilePicture,
            twoFactor = TwoFactor,
            platform = Platform,
        };
    }
}

public sealed record Token(string Value, int Uuid, DateTime Expires);

public sealed class OneTimeCode
{
    public int Uuid { get; set; }
    public string Code { get; set; }
    public DateTime Expires { get; set; }
    public bool Used { get; set; }
}

public sealed record OutboxMessage(string Channel, string To, string Text);

// ---- Quotes (INS_QUOTE_HEADER and its product rows) ---------------------------------------------------------------------

public sealed class QuoteHeader
{
    public int? QH_SYS_ID { get; set; }
    public string QH_FULL_NAME { get; set; }
    public string QH_CONTACT_NO { get; set; }
    public string QH_EMAIL { get; set; }
    public string QH_PRD_CODE { get; set; }
    public string QH_PRD_NAME { get; set; }
    public string QH_RSK_CODE { get; set; }
    public string QH_RSK_NAME { get; set; }
    public string QH_CUR_CODE { get; set; }
    public decimal? QH_CUR_RATE { get; set; }
    public DateTime? QH_FROM_DATE { get; set; }
    public DateTime? QH_TO_DATE { get; set; }
    public int? QH_DAYS { get; set; }
    public decimal? QH_SI { get; set; }
    public decimal? QH_PREM { get; set; }
    public string QH_STATUS { get; set; }
    public string QH_TXT_STATE { get; set; }
    public DateTime? QH_CRTE_DATE { get; set; }
    public string QH_CRTE_BY { get; set; }
    public string QH_MOD_BY { get; set; }
    public DateTime? QH_MOD_DATE { get; set; }
    public decimal? QH_DISCOUNT_AMT { get; set; }
    public decimal? QH_FINAL_PREM { get; set; }
    public List<MotorQuote> INS_MOTOR_QUOTE { get; set; } = new List<MotorQuote>();
    public List<HomeQuote> INS_HOME_QUOTE { get; set; } = new List<HomeQuote>();
    public List<TravelQuote> INS_TRAVEL_QUOTE { get; set; } = new List<TravelQuote>();
    public List<PaQuote> INS_PA_QUOTE { get; set; } = new List<PaQuote>();
}

public sealed class MotorQuote
{
    public int MQ_SYS_ID { get; set; }
    public int MQ_QH_SYS_ID { get; set; }
    public string MQ_CC { get; set; }
    public string MQ_YR_MAKE { get; set; }
    public int? MA_SEAT_NO { get; set; }
    public string MQ_BUY_BACK { get; set; }
    public string MQ_ADD_TPPD_YN { get; set; }
    public decimal? MQ_ADD_TPPD { get; set; }
    public decimal? MQ_VEH_VALUE { get; set; }
    public string MQ_STATUS { get; set; }
}

public sealed class HomeQuote
{
    public int HQ_SYS_ID { get; set; }
    public int HQ_QH_SYS_ID { get; set; }
    public decimal HQ_BUILD_VAL { get; set; }
    public decimal HQ_CONTENT_VAL { get; set; }
    public decimal HQ_PUB_LIAB_VAL { get; set; }
    public decimal HQ_PERS_ACDNT_VAL { get; set; }
    public decimal HQ_RENT_VAL { get; set; }
    public string HQ_STATUS { get; set; }
    public DateTime HQ_CRTE_DATE { get; set; }
    public string HQ_CRTE_BY { get; set; }
    public string HQ_MOD_BY { get; set; }
    public DateTime HQ_MOD_DATE { get; set; }
}

public sealed class TravelQuote
{
    public int TQ_SYS_ID { get; set; }
    public string TQ_DESTINATION { get; set; }
    public int TQ_NO_TRAVELING { get; set; }
    public int TQ_QH_SYS_ID { get; set; }
    public string TQ_CRTE_BY { get; set; }
    public DateTime TQ_CRTE_DATE { get; set; }
    public string TQ_MOD_BY { get; set; }
    public DateTime TQ_MOD_DATE { get; set; }
    public string TQ_STATUS { get; set; }
    public string TQ_OCCUPATION { get; set; }
}

public sealed class PaQuote
{
    public int PQ_SYS_ID { get; set; }
    public int? PQ_QH_SYS_ID { get; set; }
    public string PQ_WORK_NATURE { get; set; }
    public decimal? PQ_DEATH_BENEFIT { get; set; }
    public decimal? PQ_DEATH_PREM { get; set; }
    public decimal? PQ_TTD_BENEFIT { get; set; }
    public decimal? PQ_TTD_PREM { get; set; }
    public decimal? PQ_MEDICAL_BENEFIT { get; set; }
    public decimal? PQ_MEDICAL_PREM { get; set; }
    public string PQ_STATUS { get; set; }
    public DateTime? PQ_CRTE_DATE { get; set; }
    public string PQ_PLATFORM { get; set; }
}

// ---- Policies (INS_POLICY_HEAD and its risks) ---------------------------------------------------------------------------

public sealed class PolicyHead
{
    public int? PH_SYS_ID { get; set; }
    public int? PH_CLIENT_ID { get; set; }
    public string PH_PRD_CODE { get; set; }
    public string PH_IMG_URL { get; set; }
    public string PH_RSK_CODE { get; set; }
    public string PH_PRD_NAME { get; set; }
    public string PH_RSK_NAME { get; set; }
    public string PH_CUR_CODE { get; set; }
    public decimal? PH_CUR_RATE { get; set; }
    public DateTime? PH_FROM_DATE { get; set; }
    public DateTime? PH_TO_DATE { get; set; }
    public int? PH_DAYS { get; set; }
    public decimal? PH_SI { get; set; }
    public decimal? PH_SI_FC { get; set; }
    public decimal? PH_PREM { get; set; }
    public decimal? PH_EXTRA_PREM_BC { get; set; }
    public string PH_STATUS { get; set; }
    public string PH_TXT_STATE { get; set; }
    public DateTime? PH_CRTE_DATE { get; set; }
    public string PH_CRTE_BY { get; set; }
    public string PH_MOD_BY { get; set; }
    public string PH_POL_NO { get; set; }
    public string PH_OCCUPATION { get; set; }
    public string PH_ADDRESS { get; set; }
    public DateTime? PH_MOD_DATE { get; set; }
    public string PH_PAYMENT_MODE { get; set; }
    public string PH_CUST_NAME { get; set; }
    public string PH_CUST_EMAIL { get; set; }
    public string PH_CUST_PHONE { get; set; }
    public DateTime? PH_CUST_DOB { get; set; }
    public string PH_INT_PHONE { get; set; }
    public string PH_INT_NAME { get; set; }
    public string PH_INT_EMAIL { get; set; }
    public string PH_DELIV_BRNCH { get; set; }
    public string PH_DELIV_ADRS { get; set; }
    public string PH_DELIV_YN { get; set; }
    public string PH_REFERAL { get; set; }
    public decimal? PH_DISCOUNT_AMT { get; set; }
    public decimal? PH_FINAL_PREM { get; set; }
    public decimal? PH_DELIV_FEE { get; set; }
    public string TOTAL_PREM { get; set; }
    public List<HomeRisk> INS_HOME_RISK { get; set; } = new List<HomeRisk>();
    public List<MotorRisk> INS_MOTOR_RISK { get; set; } = new List<MotorRisk>();
    public List<PaRisk> INS_PA_RISK { get; set; } = new List<PaRisk>();
    public List<TravelRisk> INS_TRAVEL_RISK { get; set; } = new List<TravelRisk>();
    public List<PaymentLog> INS_PAYMENT_LOG { get; set; } = new List<PaymentLog>();
    public bool IsMotorComprehensive { get; set; }
    public bool IsNotMotorComprehensive { get; set; }

    [JsonIgnore] public string Branch { get; set; }
    [JsonIgnore] public string Channel { get; set; }
    [JsonIgnore] public int? SellerUuid { get; set; }
    [JsonIgnore] public decimal ActualPrem { get; set; }
    [JsonIgnore] public decimal NetPremBc { get; set; }
    [JsonIgnore] public decimal AmountDueGhs { get; set; }
    [JsonIgnore] public string ReceiptNo { get; set; }
    [JsonIgnore] public DateTime? PaidAt { get; set; }
    [JsonIgnore] public List<string> Breakdown { get; set; } = new List<string>();
    [JsonIgnore] public List<DependentEntry> Dependents { get; set; } = new List<DependentEntry>();
}

public sealed class MotorRisk
{
    public int MR_SYS_ID { get; set; }
    public int MR_PH_SYS_ID { get; set; }
    public int MR_NO_SEATS { get; set; }
    public string MR_ADD_TPPD_YN { get; set; }
    public decimal? MR_TPPD { get; set; }
    public decimal? MR_ADD_TPPD { get; set; }
    public decimal? MR_TOTAL_TPPD { get; set; }
    public string MR_MANUF_YEAR { get; set; }
    public string MR_REG_YEAR { get; set; }
    public string MR_REG_NO { get; set; }
    public string MR_MAKE { get; set; }
    public string MR_MODEL { get; set; }
    public string MR_BODY_TYPE { get; set; }
    public string MR_CC { get; set; }
    public string MR_CHASSIS_NO { get; set; }
    public string MR_STATUS { get; set; }
    public string MR_BUY_BCK { get; set; }
    public DateTime? MR_CRTE_DATE { get; set; }
    public string MR_STICKER_NO { get; set; }
    public string MR_COVER_NOTE { get; set; }
    public DateTime? MR_DOB { get; set; }
    public string MR_ID_TYPE { get; set; }
    public string MR_ID { get; set; }
    public decimal? MR_VEH_VALUE { get; set; }
}

public sealed class HomeRisk
{
    public int HR_SYS_ID { get; set; }
    public int HR_PH_SYS_ID { get; set; }
    public decimal? HR_BUILD_VAL { get; set; }
    public decimal? HR_CONTENT_VAL { get; set; }
    public decimal? HR_PUB_LIAB_VAL { get; set; }
    public decimal? HR_PERS_ACDNT_VAL { get; set; }
    public decimal? HR_RENT_VAL { get; set; }
    public string HR_STATUS { get; set; }
    public DateTime? HR_CRTE_DATE { get; set; }
    public string HR_BUILDING_LOCATION { get; set; }
    public string HR_BUILDING_DESCRIPTION { get; set; }
    public string HR_CONTENT_DESCRIPTION { get; set; }
    public string HR_CONTENT_LIST { get; set; }
}

public sealed class PaRisk
{
    public int PR_SYS_ID { get; set; }
    public int PR_PH_SYS_ID { get; set; }
    public string PR_WORK_NATURE { get; set; }
    public string PR_HAZARD_DESC { get; set; }
    public string PR_BENEFICIARY_DETL { get; set; }
    public string PR_STATUS { get; set; }
    public DateTime? PR_CRTE_DATE { get; set; }
}

public sealed class TravelRisk
{
    public int TR_SYS_ID { get; set; }
    public int? TR_PH_SYS_ID { get; set; }
    public string TR_DESTINATION { get; set; }
    public int? TR_TRAVELLERS { get; set; }
    public string TR_DES_PHONE { get; set; }
    public string TR_DES_ADDRESS { get; set; }
    public string TR_PASSPORT_NO { get; set; }
    public string TR_OCCUPATION { get; set; }
    public string TR_ISSUING_COUNTRY { get; set; }
    public string TR_CITIZENSHIP { get; set; }
    public string TR_BENEFICIARY { get; set; }
    public string TR_BENEFICIARY_RELATION { get; set; }
    public string TR_BENEFICIARY_CONTACT { get; set; }
    public string TR_ADD_PERSONS_INSURED { get; set; }
    public DateTime? TR_DOB { get; set; }
    public DateTime? TR_CRTE_DATE { get; set; }
    public string TR_STATUS { get; set; }
}

public sealed class DependentEntry
{
    public string DEP_NAME { get; set; }
    public string DEP_PASSPORT { get; set; }
    public DateTime? DEP_DOB { get; set; }
}

public sealed class PaymentLog
{
    public int PL_SYS_ID { get; set; }
    public int PL_PH_SYS_ID { get; set; }
    public int PL_CLIENT_ID { get; set; }
    public string PL_TOKEN { get; set; }
    public DateTime PL_CRTE_DATA { get; set; }
    public string PL_STATUS { get; set; }
    public decimal? PL_AMOUNT { get; set; }
}

/// <summary>INS_BILLING_REGISTER (payment history) and AgentProduction read the same row.</summary>
public sealed class BillingRecord
{
    public int BR_SYS_ID { get; set; }
    public string BR_POL_NO { get; set; }
    public decimal? BR_PREM { get; set; }
    public decimal? BR_SI { get; set; }
    public int? BR_CLIENT_ID { get; set; }
    public string BR_PRD_CODE { get; set; }
    public string BR_PRD_NAME { get; set; }
    public string BR_CVR_CODE { get; set; }
    public string BR_CVR_NAME { get; set; }
    public DateTime? BR_CRTE_DATE { get; set; }
    public string BR_CRTE_BY { get; set; }
    public string BR_STATUS { get; set; }
    public string BR_CUST_NAME { get; set; }
    public DateTime? BR_CUST_DOB { get; set; }
    public string BR_CUST_PHONE { get; set; }
    public string BR_CUST_EMAIL { get; set; }
    public string BR_CHANNEL { get; set; }
    public string BR_INT_NAME { get; set; }
    public string BR_INT_EMAIL { get; set; }
    public string BR_INT_PHONE { get; set; }

    [JsonIgnore] public int PolicyId { get; set; }
    [JsonIgnore] public string ReceiptNo { get; set; }
}

// ---- Payments (the Hubtel checkout stand-in) ----------------------------------------------------------------------------

public sealed class Checkout
{
    public string Id { get; set; }
    public string Url { get; set; }
    public string ClientReference { get; set; }
    public string Description { get; set; }
    public decimal TotalAmount { get; set; }
    public bool Paid { get; set; }
    public decimal? PaidAmount { get; set; }
    public DateTime? PaidAt { get; set; }
    public string TransactionId { get; set; }
    public string ExternalTransactionId { get; set; }
    public int StatusId { get; set; }
}

// ---- Everything else the app sends ------------------------------------------------------------------------------------

public sealed class Claim
{
    public int SYS_ID { get; set; }
    public string PERSON_NAME { get; set; }
    public string CLAIM_STATUS { get; set; }
    public string PERSON_EMAIL { get; set; }
    public string PERSON_TEL { get; set; }
    public string PRODUCT_CODE { get; set; }
    public string SUB_PROD_CODE { get; set; }
    public string POLH_CUST_CODE { get; set; }
    public string VEH_REG_NO { get; set; }
    public DateTime CLAIM_DATE { get; set; }
    public string PRODUCT_NAME { get; set; }
    public string SUB_PROD_NAME { get; set; }
    public string POL_NO { get; set; }
    public string CLM_DESC { get; set; }
    public string CLIENT_ID { get; set; }
    public string PROC_STATUS { get; set; }
    public string PLATFORM { get; set; }
    public List<object> INS_CLAIM_DOCS { get; set; } = new List<object>();
}

public sealed class FeedbackEntry
{
    public int SYS_ID { get; set; }
    public string Status { get; set; }
    public string Message { get; set; }
    public string ContactNumber { get; set; }
    public string EmailAddress { get; set; }
    public DateTime Received { get; set; }
}

public sealed class QuoteRequest
{
    public int SYS_ID { get; set; }
    public string FULL_NAME { get; set; }
    public string CONTACT_NO { get; set; }
    public string EMAIL { get; set; }
    public DateTime? REQ_DATE { get; set; }
    public string REQ_DETAILS { get; set; }
    public decimal? SUM_ASSURED { get; set; }
    public decimal? DURATION_WKS { get; set; }
    public string REQ_STATUS { get; set; }
    public string PROD_NAME { get; set; }
}

public sealed class RoadsideRequest
{
    public int Id { get; set; }
    public double Latitude { get; set; }
    public double Longitude { get; set; }
    public string FullName { get; set; }
    public string Email { get; set; }
    public string PhoneNumber { get; set; }
    public DateTime Received { get; set; }
}

public sealed class Notice
{
    public int Id { get; set; }
    public string NOT_TITLE { get; set; }
    public string NOT_MESSAGE { get; set; }
    public string NOT_IMAGE { get; set; }
}
