/*
 * Drives the app through a Phone whose Screen is a text rendering of the current page; items are
 * tapped by their shown label and other actions are sent through Do. Register creates the account
 * through the server's HTTP API, so SignIn only has to fill in and submit the sign-in form. Fill
 * finds a field by its caption among the numbered screen lines and chooses the command from the
 * field's kind. AssertPopup reads a premium popup's numbered lines with one regex. Each test
 * builds its own Phone and disposes it when it ends.
 */
using System.Net.Http.Json;
using System.Text.RegularExpressions;
using Xunit;

namespace MiroVio.Tests
{
    // The quote jobs: the product popups, the four quote forms priced by the server, the premium popups and the
    // requests for other products.
    public class QuoteTests
    {
        [Fact]
        public void AProductPopupOffersAQuoteToAVisitorAndCloses()
        {
            using var phone = new Phone();
            // Signed out, a product popup offers only a quote, not a purchase.
            phone.Tap("[tap] Personal Accident");
            Assert.Contains("(PersonalAccidentPage)", phone.Screen);
            Assert.Contains("[button] Get a quote", phone.Screen);
            Assert.DoesNotContain("[button] Buy", phone.Screen);

            // The popup is closed by tapping its close image, and a second product can then be
            // opened from the same page.
            phone.Tap("(close2.png)");
            Assert.DoesNotContain("popup", phone.Screen);
            phone.Tap("[tap] Home Owners");
            phone.Tap("[button] Get a quote");
            Assert.Contains("(HomeQuotePage)", phone.Screen);
        }

        [Fact]
        public void SignedInTheBuyTabsProductPopupOffersAQuoteAndABuy()
        {
            using var phone = new Phone();
            Register(phone);
            SignIn(phone);
            // Signed in, the same popup reached from the Buy tab shows Buy and Quote instead of
            // Get a quote.
            phone.Tap("Buy");
            phone.Tap("[tap] Home Owners");
            Assert.Contains("[button] Buy", phone.Screen);
            Assert.DoesNotContain("Get a quote", phone.Screen);
            phone.Tap("[button] Quote");
            Assert.Contains("(HomeQuotePage)", phone.Screen);
        }

        [Fact]
        public void OnIosAProductPopupOpensItsQuoteFormOnANewLandingPage()
        {
            using var phone = new Phone("iOS");
            Open(phone, "Travel");
            Assert.Contains("(TravelQuotePage)", phone.Screen);
            // On iOS, going back from the form lands on iOSLandingPage rather than on the popup.
            phone.Do("back");
            Assert.Contains("(iOSLandingPage)", phone.Screen);
        }

        [Fact]
        public void AMotorQuoteNeedsANameAndIsPricedInAPopupThatCancelCloses()
        {
            using var phone = new Phone();
            Open(phone, "Motor");
            Fill(phone, "CONTACT NUMBER", "0241234567");
            Fill(phone, "EMAIL", "kofi@example.com");
            Fill(phone, "PRODUCT", "MOTOR COMPREHENSIVE");
            Fill(phone, "VEHICLE USAGE", "PRIVATE INDIVIDUAL");
            Fill(phone, "CURRENCY", "GHANA CEDIS");
            Fill(phone, "VALUE OF VEHICLE", "80000");
            Fill(phone, "START DATE", Day(1));
            Fill(phone, "CUBIC CAPACITY", "Between");
            Fill(phone, "NUMBER OF SEATS", "5");
            Fill(phone, "REGISTRATION YEAR", (DateTime.Today.Year - 3).ToString());
            // A null value suits only a check box: the command is then just the verb and the field
            // number.
            Fill(phone, "BUY BACK EXCESS?", null);
            phone.Tap("[button] Submit");
            // The empty name is reported in a toast and no premium popup opens.
            Assert.Contains("[toast] 'Name' must not be empty.", phone.Screen);
            Assert.DoesNotContain("popup", phone.Screen);

            Fill(phone, "FULL NAME", "Kofi Mensah");
            phone.Tap("[button] Submit");
            // The payable amount is the premium less the discount: 3,958.00 − 176.00 = 3,782.00.
            AssertPopup(phone, "GHS", "3,958.00", "176.00", "3,782.00", "80,000.00");
            phone.Tap("[button] Cancel");
            Assert.Contains("(MotorQuotePage)", phone.Screen);
            Assert.DoesNotContain("popup", phone.Screen);
        }

        [Fact]
        public void ATravelQuoteNeedsACountryAndChargesTheDependentsCounted()
        {
            using var phone = new Phone();
            Open(phone, "Travel");
            Fill(phone, "FULL NAME", "Esi Boateng");
            Fill(phone, "EMAIL", "esi@example.com");
            Fill(phone, "CONTACT NUMBER", "0205556666");
            Fill(phone, "DATE OF BIRTH", DateTime.Today.AddYears(-30).AddDays(1).ToString("yyyy-MM-dd"));
            // Thirty years back plus one day shows 29 years, so the age counts only completed
            // years.
            Assert.Contains("29 years", phone.Screen);
            Fill(phone, "DATE OF BIRTH", "1990-03-04");
            Fill(phone, "OCCUPATION", "Non-Worker");
            Fill(phone, "DESTINATION TYPE", "EUROPE");
            Fill(phone, "START DATE", Day(2));
            Fill(phone, "END DATE", Day(15));
            phone.Tap("[ ] No");
            Fill(phone, "TRAVELLING WITH DEPENDENTS?", null);
            Fill(phone, "NUMBER OF DEPENDENTS", "2");
            phone.Tap("[button] Submit");
            Assert.Contains("[toast] Please select destination country", phone.Screen);

            Fill(phone, "COUNTRY", "France");
            phone.Tap("[button] Submit");
            Assert.Contains("(TravelPremiumDisplayPage)", phone.Screen);
            Assert.Matches(@"4\. EUR\s+5\. 60\.00\s[\s\S]*8\. EUR\s+9\. 30000\.00", phone.Screen);
        }

        [Fact]
        public void APersonalAccidentQuoteTakesTheTypedEmailAndCurrency()
        {
            using var phone = new Phone();
            Open(phone, "Personal Accident");
            Fill(phone, "FULL NAME", "Yaw Asante");
            Fill(phone, "CONTACT NUMBER", "0277778888");
            Fill(phone, "EMAIL", "yaw@example.com");
            Fill(phone, "SUM INSURED", "50000");
            Fill(phone, "CURRENCY", "GHANA CEDIS");
            Fill(phone, "START DATE", Day(1));
            Fill(phone, "END DATE", Day(365));
            phone.Tap("[button] Submit");
            // The missing work type is the only message reported once the other fields are filled.
            Assert.Contains("[toast] 'Job Type' must not be empty.", phone.Screen);

            Fill(phone, "TYPE OF WORK", "Non-Clerical");
            phone.Tap("[button] Submit");
            // 500.00 − 25.00 = 475.00 payable on a 50,000.00 sum insured.
            AssertPopup(phone, "GHS", "500.00", "25.00", "475.00", "50,000.00");
        }

        [Fact]
        public void AHomeQuoteRatesOnlyTheSectionsOfTheCover()
        {
            using var phone = new Phone();
            Open(phone, "Home Owners");
            Fill(phone, "FULL NAME", "Akua Darko");
            Fill(phone, "CONTACT NUMBER", "0509990000");
            Fill(phone, "EMAIL", "akua@example.com");
            Fill(phone, "COVER", "Building and Content");
            Fill(phone, "CURRENCY", "GHANA CEDIS");
            // A lone dot in the building value raises no error on the form.
            Fill(phone, "BUILDING VALUE", ".");
            Assert.DoesNotContain("[error]", phone.Screen);
            Fill(phone, "BUILDING VALUE", "400000");
            Fill(phone, "START DATE", Day(1));
            Fill(phone, "END DATE", Day(182));
            phone.Tap("[button] Submit");
            Assert.Contains("[toast] Please enter the value of your contents", phone.Screen);

            Fill(phone, "CONTENT VALUE", "60000");
            // After the contents value is entered, the form shows the total of both values:
            // 400,000 + 60,000 = 460000.00.
            Assert.Contains("460000.00", phone.Screen);
            phone.Tap("[button] Submit");
            // 406.00 − 20.30 = 385.70 payable, and the sum insured is that combined 460,000.00.
            AssertPopup(phone, "GHS", "406.00", "20.30", "385.70", "460,000.00");
        }

        [Fact]
        public void AQuoteFormWhoseListsCannotBeLoadedSaysSo()
        {
            using var phone = new Phone();
            // With the server stopped, each quote form's lists fail to load. The message must
            // appear and the loading indicator must be gone.
            phone.StopServer();
            foreach (string product in new[] { "Home Owners", "Personal Accident" })
            {
                Open(phone, product);
                Assert.Contains("There seems to be a problem. Please try again", phone.Screen);
                Assert.DoesNotContain("[loading]", phone.Screen);
                // The message is dismissed and the form left before the next product is tried.
                phone.Tap("[tap] OK");
                phone.Do("back");
            }
        }

        [Fact]
        public void AQuoteForAnotherProductIsRequestedSignedOutAndSignedIn()
        {
            using var phone = new Phone();
            phone.Tap("Other Products");
            phone.Tap("[tap] Burglary");
            phone.Tap("[button] Submit");
            // Submitting the empty request gives one toast for each of these six fields.
            foreach (string message in new[] { "your name", "your contact number", "your email", "some details about your property", "the value of your property", "the duration of the policy" })
            {
                Assert.Contains("[toast] Please enter " + message, phone.Screen);
            }
            RequestQuote(phone, "Kwame Nkrumah", "0244000111");
            // The first request in this test gets reference 1, and the second one below gets
            // reference 2.
            Assert.Contains("Your request for a Burglary quote (reference 1) has been received; we will call you on 0244000111.", phone.Screen);

            phone.Tap("[tap] OK");
            // After dismissing the confirmation, back returns to where Register and SignIn can
            // run.
            phone.Do("back");
            Register(phone);
            SignIn(phone);
            phone.Do("menu");
            phone.Tap("Other Products");
            phone.Tap("[tap] Marine Cargo");
            RequestQuote(phone, "Ama Owusu", "0241112222");
            Assert.Contains("Your request for a Marine Cargo quote (reference 2) has been received", phone.Screen);
        }

        private static void Open(Phone phone, string product)
        {
            phone.Tap("[tap] " + product);
            phone.Tap("[button] Get a quote");
        }

        private static void RequestQuote(Phone phone, string name, string contact)
        {
            Fill(phone, "FULL NAME", name);
            Fill(phone, "CONTACT NUMBER", contact);
            Fill(phone, "EMAIL", "client@example.com");
            Fill(phone, "DETAILS OF PROPERTY", "Shop stock in Kumasi");
            Fill(phone, "VALUE OF PROPERTY", "250000");
            // skip 1 takes the second field after the property value caption and fills it with 12,
            // which answers the duration message.
            Fill(phone, "VALUE OF PROPERTY", "12", 1);
            phone.Tap("[button] Submit");
        }

        private static void AssertPopup(Phone phone, string currency, string premium, string discount, string payable, string sumInsured)
        {
            Assert.Matches($@"4\. {currency}\s+5\. {Regex.Escape(premium)}\s+6\. Online\s+7\. Discount\s+8\. {Regex.Escape(discount)}\s"
                + $@"[\s\S]*11\. {Regex.Escape(payable)}\s[\s\S]*14\. {currency}\s+15\. {Regex.Escape(sumInsured)}\s", phone.Screen);
        }

        // The field (or check box) after the caption; skip passes over that many fields first. A picker whose list
        // is still on its way from the server is waited for.
        private static void Fill(Phone phone, string caption, string value, int skip = 0)
        {
            // Only a picker is retried, until its line shows the wanted value or 20 retries (about
            // five seconds) pass. Any other field is used on the first read.
            Match field;
            for (int tries = 0; ; tries++)
            {
                string[] lines = phone.Screen.Split('\n');
                // The caption must fill the whole numbered line. If no line matches, FindIndex
                // gives −1, Skip skips nothing, and the search starts from the top of the screen.
                int at = Array.FindIndex(lines, line => Regex.IsMatch(line, @"^\s*\d+\. " + Regex.Escape(caption) + "$"));
                // Field lines carry a number and a bracketed kind: an x or a blank marks a check
                // box. First throws when no field is left after skip.
                field = lines.Skip(at).Select(line => Regex.Match(line, @"^\s*(\d+)\. \[(entry|editor|date|picker|x|\s)\].*"))
                    .Where(match => match.Success).Skip(skip).First();
                // When the field is not a picker the test stops here, so a null value never
                // reaches Contains.
                if (field.Groups[2].Value != "picker" || field.Value.Contains(value, StringComparison.OrdinalIgnoreCase) || tries == 20)
                {
                    break;
                }
                Thread.Sleep(250);
                // The screen is fetched again so that the next read can see a list that has
                // arrived since.
                phone.Do("screen");
            }
            string kind = field.Groups[2].Value;
            // date, picker and check box fields have their own verbs, and entries and editors are
            // typed into.
            string verb = kind == "date" ? "date" : kind == "picker" ? "pick" : kind == "x" || kind == " " ? "tap" : "type";
            // A null value makes the string end in a space, which TrimEnd removes.
            phone.Do($"{verb} {field.Groups[1].Value} {value}".TrimEnd());
        }

        private static string Day(int days)
        {
            // Dates are typed as yyyy-MM-dd, counted from the local date.
            return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        }

        private static void Register(Phone phone)
        {
            using var http = new HttpClient();
            var user = new { firstName = "Ama", lastName = "Owusu", phoneNumber = "0241112222", email = "ama@example.com", password = "secret12", birthDate = "1990-05-05", gender = "F" };
            // The call blocks on Result, and EnsureSuccessStatusCode throws on any non-success
            // status, so a failed registration stops the test here. SignIn uses the same email and
            // password.
            http.PostAsync(phone.Server + "authserver/api/account/register", JsonContent.Create(user)).Result.EnsureSuccessStatusCode();
        }

        private static void SignIn(Phone phone)
        {
            // The landing page's Sign In button is tapped only when the sign-in page is not
            // already showing.
            if (!phone.Screen.Contains("(SigninPage)"))
            {
                phone.Tap("[button] Sign In");
            }
            Fill(phone, "EMAIL/PHONE NO.", "ama@example.com");
            Fill(phone, "PASSWORD", "secret12");
            phone.Tap("[button] Sign In");
        }
    }
}
