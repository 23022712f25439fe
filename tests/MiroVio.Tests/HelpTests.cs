/*
 * Drives the app through a Phone, which shows the screen as numbered text lines, and checks both
 * what the screen shows and what reached the backend store. Tests seed accounts, policies and
 * payments straight over HTTP with Post, using the same register, motor-policy and payment
 * endpoints the app calls. They then sign in through the UI so that the dashboard reflects that
 * data. Environment variables that change device behaviour are set before the Phone is created,
 * because its constructor starts the app. They are cleared in a finally block so that later tests,
 * which run one at a time, start from defaults.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using MiroVio.Backend;
using Xamarin.Forms.Internals;
using Xunit;

namespace MiroVio.Tests
{
    // Feedback, push notifications, roadside help, agents' reports, contact links, the update prompt, the landing
    // carousel and the Buy tab, and the iOS shell.
    public class HelpTests
    {
        /// <summary>
        /// Registration, sign-in and every seeded policy use this one account, so stored feedback
        /// and requests can be matched to it.
        /// </summary>
        private const string Holder = "kofi@example.com";

        [Fact]
        public void FeedbackFromTheLandingPageIsCheckedThenStored()
        {
            using var phone = new Phone();
            phone.Tap("[button] Feedback");
            // Submitting the untouched form raises one toast for each failing field.
            phone.Tap("Submit");
            Assert.Contains("[toast] Please write a message to us. Thank you.", phone.Screen);
            Assert.Contains("[toast] 'Email Address' must not be empty.", phone.Screen);

            // A nine-digit number and an email without '@' each fail validation, and the store
            // must still hold no feedback after this submit.
            Fill(phone, "CONTACT NUMBER", "024111222");
            Fill(phone, "EMAIL", "ama.example.com");
            Fill(phone, "MESSAGE", "Please add mobile money.");
            phone.Tap("Submit");
            Assert.Contains("[toast] 'Phone Number' must be 10 characters in length. You entered 9 characters.", phone.Screen);
            Assert.Contains("[toast] 'Email Address' is not a valid email address.", phone.Screen);
            Assert.Empty(Backend().Feedback);

            // Only these two fields are corrected. The message typed earlier is still in its
            // field, so this submit stores exactly one entry.
            Fill(phone, "CONTACT NUMBER", "0241112222");
            Fill(phone, "EMAIL", "ama@example.com");
            phone.Tap("Submit");
            Assert.Contains("Thank you for your feedback.", phone.Screen);
            var feedback = Assert.Single(Backend().Feedback);
            Assert.Equal(("Please add mobile money.", "0241112222", "ama@example.com"), (feedback.Message, feedback.ContactNumber, feedback.EmailAddress));
        }

        [Fact]
        public void APushOpensTheNotificationAndAPushWithOnlyAnIdIsFetched()
        {
            using var phone = new Phone();
            // The push command's fields are separated by '|': title, body, then a key=value extra.
            // Here the title and body travel in the push itself.
            phone.Do("push Claims office|Our Adum office has moved.|imageUrl=");
            // The popup renders as a header line followed by numbered lines, so the regex pins the
            // title and body in order right under NOTIFICATION.
            Assert.Matches(@"--- popup \(NotificationPage\) ---\n1\. NOTIFICATION\n2\. Claims office\n3\. Our Adum office has moved\.", phone.Screen);
            phone.Tap("OK");
            Assert.DoesNotContain("NotificationPage", phone.Screen);

            int id = BackendServer.AddNotification("Renewal due", "Your motor policy renews soon.");
            // With the title and body empty, only the id is sent, and the app must fetch the
            // notification from the server to show its title.
            phone.Do($"push ||id={id}");
            Assert.Contains("2. Renewal due", phone.Screen);
            phone.Tap("OK");
            // An id the server does not hold opens no popup at all.
            phone.Do("push ||id=999");
            Assert.DoesNotContain("NotificationPage", phone.Screen);
        }

        [Fact]
        public void RoadsideHelpFromAComprehensivePolicySendsTheDevicesPosition()
        {
            // The device reports this latitude,longitude pair as its position. It is set before
            // the Phone starts the app and cleared in finally.
            Environment.SetEnvironmentVariable("MIROVIO_POSITION", "6.6885,-1.6244");
            try
            {
                using var phone = new Phone();
                // Gives the account a paid and confirmed comprehensive motor policy before signing
                // in.
                Pay(phone, Motor(phone, Register(phone), "GR-2001-21"));
                SignIn(phone);
                phone.Tap("Vehicle Assistance");
                phone.Tap("Request Assistance");
                // Declining the confirmation must send no request.
                phone.Do("answer No");
                Assert.Empty(Backend().Roadside);

                phone.Tap("Request Assistance");
                phone.Do("answer Yes");
                Assert.Contains("Your request has been submitted successfully!", phone.Screen);
                var request = Assert.Single(Backend().Roadside);
                // The request carries the position set above and the phone number given at
                // registration.
                Assert.Equal((6.6885, -1.6244, "0241112222"), (request.Latitude, request.Longitude, request.PhoneNumber));
            }
            finally
            {
                Environment.SetEnvironmentVariable("MIROVIO_POSITION", null);
            }
        }

        [Fact]
        public void AnAgentsDrawerShowsProductionAndCommissionAndPrefillsFeedback()
        {
            using var phone = new Phone();
            // The registered user's id is used as CLIENT_ID for both policies below.
            int agent = Register(phone);
            // Marks the account as an agent on the backend before its policies are created.
            BackendServer.SetChannel(Holder, "AGT", "AG001");
            Pay(phone, Motor(phone, agent, "GR-2002-21"));
            // This second policy stays unpaid, so the reports below count only the first.
            Motor(phone, agent, "GR-2003-21");
            SignIn(phone);

            phone.Do("menu");
            phone.Tap("Agency Production");
            // One policy at a premium of 2,300.00, so the unpaid one is left out.
            Assert.Contains("1 policies, premium GHS 2,300.00", phone.Screen);
            Assert.Matches(@"\[row\] MP01/EPORT/\d{4}/\d+ \| MOTOR COMPREHENSIVE \| Kofi Mensah \| Premium GHS 2,300.00", phone.Screen);
            phone.Do("menu");
            phone.Tap("Agency Commission");
            // 287.50 on that 2,300.00 premium is one eighth of it.
            Assert.Contains("1 policies, commission GHS 287.50.", phone.Screen);
            Assert.Contains("| Commission GHS 287.50 | Paid: N", phone.Screen);

            phone.Do("menu");
            phone.Tap("Feedback");
            // Feedback opened from the drawer is prefilled with the account's phone number. The
            // stored entry carries the account's email without it being typed.
            Assert.Contains("[entry] 0241112222", phone.Screen);
            Fill(phone, "MESSAGE", "Commission statements, please.");
            phone.Tap("Submit");
            Assert.Equal(Holder, Assert.Single(Backend().Feedback).EmailAddress);
        }

        [Fact]
        public void ACustomerSeesNoAgencyReports()
        {
            using var phone = new Phone();
            Register(phone);
            SignIn(phone);
            phone.Do("menu");
            // With no channel set for the account, the drawer lists no Agency items.
            Assert.DoesNotContain("Agency", phone.Screen);
        }

        [Fact]
        public void TheDashboardsLinksOpenInTheBrowserAndItsBuyTabAndPushesShow()
        {
            using var phone = new Phone();
            Register(phone);
            SignIn(phone);
            // Each toolbar item must hand its address to the device browser. StartsWith allows
            // more text after the expected prefix.
            foreach (var (item, url) in new[]
            {
                ("Chat with us", "whatsapp://send?phone=233000000000"), ("Our Branches", "https://insurer.example/branches.html"),
                ("About SOLRALIX", "https://insurer.example/about-us.html"), ("Rate Us", "https://play.google.com/store/apps/details?id=com.ralsavia.solralix"),
            })
            {
                phone.Tap($"[toolbar] {item}");
                // The last browser entry is the address the tap just opened.
                Assert.StartsWith(url, DeviceHost.BrowserHistory.Last());
            }

            phone.Tap("[tap] Buy");
            Assert.Contains("Our Products", phone.Screen);
            // A push arriving while the Buy tab is showing still opens the notification popup.
            int id = BackendServer.AddNotification("Motor offer", "10% off comprehensive cover.");
            phone.Do($"push ||id={id}");
            Assert.Contains("2. Motor offer", phone.Screen);
        }

        [Fact]
        public void TheDashboardPromptsForANewerVersionWhoseUpdateOpensTheStore()
        {
            // With this variable set to 2, the dashboard shows an update prompt naming that
            // version after sign-in.
            Environment.SetEnvironmentVariable("MIROVIO_APP_VERSION", "2");
            try
            {
                using var phone = new Phone();
                Register(phone);
                SignIn(phone);
                Assert.Contains("1. Update available\n2. Version 2 is available.", phone.Screen);
                phone.Tap("[tap] Update");
                // The update button opens a store listing whose address differs from the one
                // behind the dashboard's Rate Us item.
                Assert.Equal("https://play.google.com/store/apps/details?id=com.example.mobileinsurance", DeviceHost.BrowserHistory.Last());
            }
            finally
            {
                Environment.SetEnvironmentVariable("MIROVIO_APP_VERSION", null);
            }
        }

        [Fact]
        public void TheLandingCarouselOpensTheTappedItem()
        {
            using var phone = new Phone();
            // Carousel items are tapped by their text on the landing page. One navigates within
            // the app, and the others hand an address to the browser.
            phone.Tap("Renew your Policy");
            Assert.Contains("(RenewPage)", phone.Screen);
            phone.Do("back");
            phone.Tap("Our Branches");
            Assert.Equal("https://insurer.example/branches.html", DeviceHost.BrowserHistory.Last());
            phone.Tap("Chat with us");
            Assert.StartsWith("whatsapp://send?phone=233000000000", DeviceHost.BrowserHistory.Last());
            phone.Tap("[toolbar] About SOLRALIX");
            // The landing page's About item opens a different address from the dashboard's About
            // item tested above.
            Assert.Equal("http://insurer.example/about.html", DeviceHost.BrowserHistory.Last());
        }

        [Fact]
        public void OnIosTheMoreMenusCarryTheDrawersAndToolbarsItems()
        {
            // The platform argument selects the iOS pages, whose drawer and toolbar items are
            // reached through More menus instead.
            using var phone = new Phone("iOS");
            Register(phone);
            Assert.Contains("(iOSLandingPage)", phone.Screen);
            phone.Tap("[toolbar] More");
            phone.Tap("FAQs");
            Assert.Contains("(FAQsPage)", phone.Screen);
            phone.Do("back");
            phone.Tap("[toolbar] More");
            phone.Tap("About SOLRALIX");
            Assert.Equal("http://insurer.example/about.html", DeviceHost.BrowserHistory.Last());

            SignIn(phone);
            Assert.Contains("(iOSDashboardPage)", phone.Screen);
            phone.Tap("[tap] More");
            phone.Tap("Payment History");
            Assert.Contains("(TransactionHistoryPage)", phone.Screen);
            phone.Do("back");
            // On iOS, Rate Us opens the Apple store instead of the Play listing.
            phone.Tap("Rate Us");
            Assert.StartsWith("https://apps.apple.com/", DeviceHost.BrowserHistory.Last());
            // Signing out asks for confirmation, and YES returns to the landing page.
            phone.Tap("Sign Out");
            phone.Do("answer YES");
            Assert.Contains("(iOSLandingPage)", phone.Screen);

            // Start relaunches with memory cleared but the settings file kept, so landing here
            // shows that no signed-in session survives the restart.
            phone.Start();
            Assert.Contains("(iOSLandingPage)", phone.Screen);
        }

        private static Store Backend()
        {
            // The backend's live store, which the in-process server also uses.
            return Store.Current;
        }

        private static int Register(Phone phone)
        {
            var user = new { firstName = "Kofi", lastName = "Mensah", phoneNumber = "0241112222", email = Holder, password = "secret123", birthDate = "1985-01-01", gender = "M" };
            // The response's data.uuid is the new user's id, later passed as CLIENT_ID.
            return Post(phone, "authserver/api/account/register", user).GetProperty("data").GetProperty("uuid").GetInt32();
        }

        private static void SignIn(Phone phone)
        {
            // The first tap opens the sign-in form from the landing page, and the second submits
            // it, since both buttons share one label.
            phone.Tap("[button] Sign In");
            Fill(phone, "EMAIL/PHONE NO.", Holder);
            Fill(phone, "PASSWORD", "secret123");
            phone.Tap("[button] Sign In");
        }

        private static int Motor(Phone phone, int user, string registration)
        {
            // Creates an unpaid policy over a term ending one day short of a year from today, and
            // returns its data.ID.
            return Post(phone, "eportalbackend/api/motorpolicy/process", new
            {
                FULL_NAME = "Kofi Mensah", PHONE_NO = "0241112222", EMAIL = Holder, PRODUCT = "MP01", RISK_TYPE = "MR001", CURRENCY = "GHS",
                VEHICAL_VAL = 50000, START_DATE = DateTime.Today, END_DATE = DateTime.Today.AddYears(1).AddDays(-1), CUBIC_CAPCITY = "CC1",
                SEATING_CAPACITY = 5, BUY_BACK_EXCESS = "N", ADDITIONAL_TTPD_YN = "N", REGISTRATION_NUMBER = registration,
                VEHICLE_MAKE = "TOYOTA", VEHICLE_MODEL = "COROLLA", YEAR_MANUFACTURE = "2018", CLIENT_ID = user,
            }).GetProperty("data").GetProperty("ID").GetInt32();
        }

        // Pays for the policy at the gateway and confirms it, as the buy-and-pay pages do.
        private static void Pay(Phone phone, int id)
        {
            decimal due;
            // The due amount is read under the store's Gate lock, because the server's request
            // threads use the same store.
            lock (Store.Current.Gate)
            {
                due = Store.Current.Policy(id).AmountDueGhs;
            }
            // Opens a checkout for exactly the due amount. Its checkoutId then ties the logged
            // payment to the policy.
            var checkout = Post(phone, "eportalbackend/api/hubtel/Epaymentv2", new { TotalAmount = due, Items = new[] { new { Quantity = 1, UnitPrice = due } } });
            string token = checkout.GetProperty("data").GetProperty("data").GetProperty("checkoutId").GetString();
            Post(phone, "eportalbackend/api/payment/log", new { TOKEN = token, POL_ID = id, DELIV_YN = "N", PAYMENT_MODE = "HUBTEL" });
            // The backend marks the payment received before confirmation, and the confirmation
            // must answer with state true.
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

        // Types into the first field at or below the line holding the caption.
        private static void Fill(Phone phone, string caption, string value)
        {
            // If no line holds the caption, FindIndex gives -1 and Skip(-1) skips nothing, so the
            // search starts from the top.
            string[] lines = phone.Screen.Split('\n');
            int at = Array.FindIndex(lines, line => line.Contains(caption));
            // First throws if no entry or editor line follows, and group 1 is the field's screen
            // number.
            Match field = lines.Skip(at).Select(line => Regex.Match(line, @"^\s*(\d+)\. \[(entry|editor)\]")).First(match => match.Success);
            phone.Do($"type {field.Groups[1].Value} {value}");
        }
    }
}
