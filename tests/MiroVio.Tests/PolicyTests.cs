/*
 * Exercises the signed-in screens against policies, payments, claims and quotes seeded straight
 * through the backend's HTTP endpoints. Each test registers one account, builds its data with
 * Motor, Home, Log, Pay or Post, signs in through the UI and then reads the rendered screen. Some
 * tests also check the in-process store under its Gate lock. The state the app shows for a policy
 * follows from how far it was taken: created only, payment logged with a short amount, or paid in
 * full and confirmed. Fill finds input fields by caption and chooses the device command from the
 * field's kind.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using MiroVio.Backend;
using Xamarin.Forms.Internals;
using Xunit;

namespace MiroVio.Tests
{
    // Signed in, from the dashboard's tabs and drawer: my policies and what each offers, the policy's documents,
    // finishing a payment, renewals, claims, payment history and saved quotes.
    public class PolicyTests
    {
        /// <summary>
        /// The one account every test here registers and signs in with.
        /// </summary>
        private const string Holder = "ama@example.com";

        [Fact]
        public void MyPoliciesShowEachPolicysStateAndPullingRefreshesThem()
        {
            using var phone = new Phone();
            int user = Register(phone);
            // Created but never paid, so the dashboard lists it as PENDING with a Complete
            // Purchase action.
            Motor(phone, user, "GR-1001-20");
            SignIn(phone);
            Assert.Matches(@"\[tap\] PENDING \| MOTOR COMPREHENSIVE \| PREMIUM \| 2300.00 .*\| Complete Purchase", phone.Screen);

            Pay(phone, Motor(phone, user, "GR-1002-20"));
            int unconfirmed = Motor(phone, user, "GR-1003-20");
            // Logging a payment without marking or confirming it leaves the policy UNCONFIRMED,
            // and the open dashboard shows that only after a pull to refresh.
            Log(phone, unconfirmed);
            phone.Do("refresh");
            Assert.Matches(@"\[tap\] UNCONFIRMED \| MOTOR COMPREHENSIVE .*\| Confirm Payment", phone.Screen);
            Assert.Matches(@"\[tap\] ACTIVE \| MOTOR COMPREHENSIVE .*\| View Policy Details", phone.Screen);

            // Log sent its default amount of 1. Once the backend marks the policy paid, the app
            // therefore reports GHS 1.00 paid against the 2,300.00 due.
            BackendServer.MarkPolicyPaid(unconfirmed);
            phone.Tap("UNCONFIRMED");
            Assert.Contains("GHS 1.00 was paid but GHS 2,300.00 is due.", phone.Screen);
        }

        [Fact]
        public void AnActivePolicyOpensItsDetailsAndItsDocumentsInTheBrowser()
        {
            using var phone = new Phone();
            int user = Register(phone);
            // Home cover with a 120,000 building sum and East Legon as its location, both of which
            // the details page must show.
            int id = Home(phone, user);
            Pay(phone, id);
            SignIn(phone);
            phone.Tap("ACTIVE | HOME OWNERS");
            phone.Tap("Details");
            Assert.Contains("(HomeDetailsPage)", phone.Screen);
            Assert.Contains("120,000.00", phone.Screen);
            Assert.Contains("East Legon", phone.Screen);

            // Closes the details page by its close icon to get back to the policy's actions.
            phone.Tap("(close2.png)");
            phone.Tap("Schedule");
            // Schedule and Receipt each open a server page keyed by the policy id. Contains allows
            // the browser address to carry more than that base.
            Assert.Contains(Page(phone, $"PolicySchedule/HomeOwnersSchedule/{id}"), BrowserPage());
            phone.Tap("Receipt");
            Assert.Contains(Page(phone, $"PolicySchedule/Receipt/{id}"), BrowserPage());
        }

        [Fact]
        public void APendingPurchaseReopensItsBuyPageAndAnUnconfirmedPaymentIsResumedUntilPaid()
        {
            using var phone = new Phone();
            int user = Register(phone);
            int id = Motor(phone, user, "GR-1004-20");
            // The first policy gets a short payment logged and becomes UNCONFIRMED. The second
            // stays PENDING and is what the PENDING tap opens.
            Log(phone, id);
            Motor(phone, user, "GR-1010-20");
            SignIn(phone);
            phone.Tap("PENDING");
            // The buy page reopens prefilled with the pending policy's registration.
            Assert.Contains("[entry] Registration number: GR-1010-20", phone.Screen);

            phone.Do("menu");
            phone.Tap("Dashboard");
            phone.Tap("UNCONFIRMED");
            Assert.Contains("Payment for this policy was not completed. Do you want to continue?", phone.Screen);
            // Continuing starts a new checkout, and its total is the full 2300 due rather than the
            // 1 logged earlier.
            phone.Do("answer YES");
            Assert.Contains("(OnlinePaymentInfoPage)", phone.Screen);
            lock (Store.Current.Gate)
            {
                Assert.Equal(2300m, Store.Current.Checkouts.Last().TotalAmount);
            }

            // Once the backend marks the payment received, the same UNCONFIRMED entry leads to the
            // payment summary with the policy number instead of the resume prompt.
            Assert.NotNull(BackendServer.MarkPolicyPaid(id));
            phone.Tap("CONTINUE");
            phone.Do("menu");
            phone.Tap("Dashboard");
            phone.Tap("UNCONFIRMED");
            Assert.Contains("(PaymentSummaryPage)", phone.Screen);
            Assert.Contains("MP01/EPORT/", phone.Screen);
        }

        [Fact]
        public void RenewalsFindAPolicyByRegistrationNumberAndAnExpiredPolicyReopensItsBuyPage()
        {
            using var phone = new Phone();
            int user = Register(phone);
            Pay(phone, Motor(phone, user, "GR-1005-20"));
            // Both policies are paid and confirmed. The second is then made expired by moving its
            // end date to yesterday under the Gate lock.
            int expired = Motor(phone, user, "GR-1006-20");
            Pay(phone, expired);
            lock (Store.Current.Gate)
            {
                Store.Current.Policy(expired).PH_TO_DATE = DateTime.Today.AddDays(-1);
            }
            SignIn(phone);
            phone.Do("menu");
            phone.Tap("Renewals");
            // An unknown registration shows a not-found alert, which must be dismissed before the
            // next search.
            Fill(phone, "registration number", "GR-9999-99");
            phone.Tap("[button] Submit");
            Assert.Contains("No policy was found for the registration number provided.", phone.Screen);
            phone.Tap("[tap] OK");
            Fill(phone, "registration number", "GR-1005-20");
            phone.Tap("[button] Submit");
            Assert.Contains("Your policy details were fetched successfully.", phone.Screen);
            phone.Tap("[tap] OK");
            Assert.Contains("(BuyMotorPage)", phone.Screen);
            Assert.Contains("[entry] Registration number: GR-1005-20", phone.Screen);
            // A renewal starts on the current term's end date, today plus a year less a day, and
            // ends a year less a day after that.
            DateTime renewal = DateTime.Today.AddYears(1).AddDays(-1);
            Assert.Contains($"[date] {renewal:yyyy-MM-dd}", phone.Screen);
            Assert.Contains($"[date] {renewal.AddYears(1).AddDays(-1):yyyy-MM-dd}", phone.Screen);
            // A renewal leaves vehicle use and the fields set in BuyNow empty, so they are filled
            // before asking for the premium.
            Fill(phone, "Vehicle use", "PRIVATE INDIVIDUAL");
            BuyNow(phone);
            Assert.Contains("--- popup (PremiumDisplayPage) ---", phone.Screen);
            // Cancelling the premium popup leaves the purchase unfinished.
            phone.Tap("[button] Cancel");

            phone.Do("menu");
            phone.Tap("Dashboard");
            // The expired policy reopens the buy page with a fresh term starting today instead of
            // at its old end date.
            phone.Tap("EXPIRED");
            Assert.Contains("(BuyMotorPage)", phone.Screen);
            Assert.Contains("[entry] Registration number: GR-1006-20", phone.Screen);
            Assert.Contains($"[date] {DateTime.Today:yyyy-MM-dd}", phone.Screen);
            Assert.Contains($"[date] {DateTime.Today.AddYears(1).AddDays(-1):yyyy-MM-dd}", phone.Screen);
            Fill(phone, "Year of registration", "2020");
            BuyNow(phone);
            Assert.Contains("--- popup (PremiumDisplayPage) ---", phone.Screen);
            lock (Store.Current.Gate)
            {
                // Neither path changed the expired record's end date. The store holds four
                // policies in all, two more than this test created directly.
                Assert.Equal(DateTime.Today.AddDays(-1), Store.Current.Policy(expired).PH_TO_DATE);
                Assert.Equal(4, Store.Current.Policies.Count);
            }
        }

        [Fact]
        public void SignedOutARenewalOpensTheMotorQuote()
        {
            using var phone = new Phone();
            Pay(phone, Motor(phone, Register(phone), "GR-1007-20"));
            // Signed out, the landing page's renewal search leads to the motor quote page instead
            // of the buy page.
            phone.Tap("Renew your Policy");
            Fill(phone, "registration number", "GR-1007-20");
            phone.Tap("[button] Submit");
            Assert.Contains("Your policy details were fetched successfully.", phone.Screen);
            Assert.Contains("(MotorQuotePage)", phone.Screen);
        }

        [Fact]
        public void AClaimIsFiledFromTheDrawerAndStoredUnderTheUser()
        {
            using var phone = new Phone();
            int user = Register(phone);
            SignIn(phone);
            phone.Do("menu");
            phone.Tap("Claims");
            // The claim form is prefilled with the signed-in account's name.
            Assert.Contains("[entry] Full name: Ama Owusu", phone.Screen);
            Fill(phone, "Product", "MOTOR COMPREHENSIVE");
            // With a motor product picked, submitting without a registration number raises a
            // toast.
            phone.Tap("[button] Submit");
            Assert.Contains("[toast] Please provide your vehicle registratiion number", phone.Screen);

            Fill(phone, "Vehicle registration number", "GR-1008-20");
            Fill(phone, "Describe the incident", "Hit from behind at a junction");
            phone.Tap("[button] Submit");
            Assert.Contains("Your claim has been received.", phone.Screen);
            lock (Store.Current.Gate)
            {
                // The stored claim's CLIENT_ID is the user id as a string, hence ToString in the
                // match.
                Assert.Contains(Store.Current.Claims, c => c.CLIENT_ID == user.ToString() && c.VEH_REG_NO == "GR-1008-20");
            }
        }

        [Fact]
        public void MyClaimsListTheUsersClaimsAndShowTheirDetails()
        {
            using var phone = new Phone();
            int user = Register(phone);
            // Seeds a home claim straight through the API, filed under the user's id as a string.
            Post(phone, "eportalbackend/api/claims/save", new { PERSON_NAME = "Ama Owusu", PERSON_TEL = "0241234567", PRODUCT_CODE = "HP01", CLM_DESC = "Roof blown off", CLIENT_ID = user.ToString() });
            SignIn(phone);
            phone.Tap("My Claims");
            // Product code HP01 is listed as HOME OWNERS with a status of PENDING.
            Assert.Matches(@"\[tap\] \(claims_blue.png\) \| HOME OWNERS \| \d\d/\d\d/\d{4} \| PENDING", phone.Screen);

            phone.Tap("HOME OWNERS");
            Assert.Contains("(ClaimsDetailsPage)", phone.Screen);
            Assert.Contains("Roof blown off", phone.Screen);
            // A home claim shows no vehicle registration line, and with nothing attached the
            // details say so.
            Assert.DoesNotContain("Vehicle Reg No:", phone.Screen);
            Assert.Contains("No documents were attached to the claim", phone.Screen);
        }

        [Fact]
        public void PaymentHistoryListsPaidPoliciesAndPullingRefreshesIt()
        {
            using var phone = new Phone();
            int user = Register(phone);
            SignIn(phone);
            phone.Do("menu");
            phone.Tap("Payment History");
            // With no paid policy yet, the list shows its empty message.
            Assert.Contains("No payments made yet", phone.Screen);

            Pay(phone, Motor(phone, user, "GR-1009-20"));
            // The new payment appears only after a pull to refresh, and the empty message goes.
            phone.Do("refresh");
            Assert.Matches(@"\[tap\] \d\d/\d\d/\d{4} \| \(card.png\) \| MP01/EPORT/\d{4}/\d+ \| MOTOR COMPREHENSIVE \| GHS \| 2300", phone.Screen);
            Assert.DoesNotContain("No payments made yet", phone.Screen);
        }

        [Fact]
        public void SavedQuotesAreListedUnderBuyAndAQuoteOpensItsBuyPage()
        {
            using var phone = new Phone();
            Register(phone);
            // A premium calculation with this account's email and no CLIENT_ID or registration,
            // which the Buy tab later lists as a saved quote.
            Post(phone, "eportalbackend/api/motorpremium/calc", new
            {
                FULL_NAME = "Ama Owusu", PHONE_NO = "0241234567", EMAIL = Holder, PRODUCT = "MP01", RISK_TYPE = "MR001", CURRENCY = "GHS",
                VEHICAL_VAL = 50000, START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddYears(1).AddDays(-1), CUBIC_CAPCITY = "CC1",
                SEATING_CAPACITY = 5, BUY_BACK_EXCESS = "N", ADDITIONAL_TTPD_YN = "N", YEAR_MANUFACTURE = "2018",
            });
            SignIn(phone);
            phone.Tap("Buy");
            Assert.Matches(@"\[tap\] \d\d/\d\d/\d{4} \| MOTOR COMPREHENSIVE \| PREMIUM \| 2300.00 .*\| BUY POLICY", phone.Screen);
            phone.Tap("BUY POLICY");
            Assert.Contains("(BuyMotorPage)", phone.Screen);
            // Opening the quote prefills the buy page with its vehicle value.
            Assert.Contains("[entry] Value of vehicle: 50000", phone.Screen);
        }

        private static int Register(Phone phone)
        {
            var user = new { firstName = "Ama", lastName = "Owusu", phoneNumber = "0241234567", email = Holder, password = "secret123", birthDate = "1990-01-01", gender = "F" };
            return Post(phone, "authserver/api/account/register", user).GetProperty("data").GetProperty("uuid").GetInt32();
        }

        private static void SignIn(Phone phone)
        {
            phone.Tap("[button] Sign In");
            Fill(phone, "EMAIL/PHONE NO.", Holder);
            Fill(phone, "PASSWORD", "secret123");
            phone.Tap("[button] Sign In");
            // Also checks that the dashboard opened, so a failed sign-in stops the test at once.
            Assert.Contains("(DashboardPage)", phone.Screen);
        }

        // Completes the owner's and vehicle's details that a renewal does not carry, and asks for the premium.
        private static void BuyNow(Phone phone)
        {
            // Each caption must match text on the buy page, and each Fill acts on the first input
            // at or below it.
            Fill(phone, "Address", "12 Ring Road, Accra");
            Fill(phone, "Occupation", "Teacher");
            Fill(phone, "DATE OF BIRTH", "1990-01-01");
            Fill(phone, "ID type", "GHANA CARD");
            Fill(phone, "ID number", "GHA-123456789-0");
            Fill(phone, "Chassis number", "JTDBR32E720012345");
            Fill(phone, "Vehicle model", "COROLLA");
            Fill(phone, "{SALOON", "SALOON");
            // The terms must be accepted before BUY NOW asks for the premium.
            phone.Tap("I accept the terms and conditions");
            phone.Tap("[button] BUY NOW");
        }

        private static int Motor(Phone phone, int user, string registration)
        {
            // The same motor setup as the saved quote, plus registration, vehicle and client,
            // returning the new unpaid policy's id.
            return Buy(phone, "motorpolicy", new
            {
                FULL_NAME = "Ama Owusu", PHONE_NO = "0241234567", EMAIL = Holder, PRODUCT = "MP01", RISK_TYPE = "MR001", CURRENCY = "GHS",
                VEHICAL_VAL = 50000, START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddYears(1).AddDays(-1), CUBIC_CAPCITY = "CC1",
                SEATING_CAPACITY = 5, BUY_BACK_EXCESS = "N", ADDITIONAL_TTPD_YN = "N", REGISTRATION_NUMBER = registration,
                VEHICLE_MAKE = "TOYOTA", VEHICLE_MODEL = "COROLLA", YEAR_MANUFACTURE = "2018", CLIENT_ID = user,
            });
        }

        private static int Home(Phone phone, int user)
        {
            return Buy(phone, "homeownerpolicy", new
            {
                FULL_NAME = "Ama Owusu", PHONE_NUMBER = "0241234567", EMAIL = Holder, CURRENCY_CODE = "GHS", COVER_CODE = "HC02",
                BUILDING_SI = 120000, CONTENT_SI = 30000, START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddYears(1).AddDays(-1),
                BUILDING_LOCATION = "East Legon", CLIENT_ID = user,
            });
        }

        private static int Buy(Phone phone, string product, object premium)
        {
            // Posts to the product's process endpoint and returns data.ID of the policy it
            // created.
            return Post(phone, $"eportalbackend/api/{product}/process", premium).GetProperty("data").GetProperty("ID").GetInt32();
        }

        // Starts the payment at the gateway, as the app's payment page does, for the amount given (short of what is due
        // unless given); the policy then awaits confirmation.
        private static void Log(Phone phone, int id, decimal amount = 1)
        {
            // The amount defaults to 1, short of the seeded premiums, so the policy waits on a
            // partial payment. Pay passes the full due instead.
            var checkout = Post(phone, "eportalbackend/api/hubtel/Epaymentv2", new { TotalAmount = amount, Items = new[] { new { Quantity = 1, UnitPrice = amount } } });
            string token = checkout.GetProperty("data").GetProperty("data").GetProperty("checkoutId").GetString();
            // The gateway's checkoutId becomes the TOKEN that ties the logged payment to the
            // policy.
            Post(phone, "eportalbackend/api/payment/log", new { TOKEN = token, POL_ID = id, DELIV_YN = "N", PAYMENT_MODE = "HUBTEL" });
        }

        private static void Pay(Phone phone, int id)
        {
            decimal due;
            lock (Store.Current.Gate)
            {
                // Read under the Gate lock, because the server's request threads use the same
                // store.
                due = Store.Current.Policy(id).AmountDueGhs;
            }
            Log(phone, id, due);
            // Marks the logged payment received on the backend before confirming, and the
            // confirmation must answer with state true.
            BackendServer.MarkPolicyPaid(id);
            Assert.True(Post(phone, $"eportalbackend/api/policy/confirm/CONFIRMED/{id}", new { email = Holder }).GetProperty("state").GetBoolean());
        }

        private static JsonElement Post(Phone phone, string path, object body)
        {
            using var http = new HttpClient();
            // Blocks on each async step. The path is appended to phone.Server as is, so it takes
            // no leading slash.
            return http.PostAsync(phone.Server + path, JsonContent.Create(body)).Result.Content.ReadFromJsonAsync<JsonElement>().Result;
        }

        private static string Page(Phone phone, string path)
        {
            // Document pages sit under eportalbackend on the same server the app talks to.
            return phone.Server + "eportalbackend/" + path;
        }

        private static string BrowserPage()
        {
            // The address the last tap handed to the device browser.
            return DeviceHost.BrowserHistory.Last();
        }

        // Types, picks or sets the first field at or below the line holding the caption.
        private static void Fill(Phone phone, string caption, string value)
        {
            string[] lines = phone.Screen.Split('\n');
            // A caption found on no line gives -1, and Skip(-1) then searches from the top.
            int at = Array.FindIndex(lines, line => line.Contains(caption));
            Match field = lines.Skip(at).Select(line => Regex.Match(line, @"^\s*(\d+)\. \[(entry|editor|picker|date)\]")).First(match => match.Success);
            string kind = field.Groups[2].Value;
            // Picker fields take pick, date fields take date, and entry and editor fields take
            // type, all by the field's screen number.
            phone.Do($"{(kind == "picker" ? "pick" : kind == "date" ? "date" : "type")} {field.Groups[1].Value} {value}");
        }
    }
}
