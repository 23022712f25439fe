/*
 * Each test registers the buyer over HTTP, asks for a quote as a visitor from the landing page,
 * and then signs in through BuyNowAndSignIn. Answering YES to the prompt opens the product's buy
 * page, filled in from the quote. The tests fill that form, check the validator toasts, and end on
 * PaymentPage, which AssertPaymentPage checks with a regex over the numbered screen lines. The
 * checkout test goes further: it settles a pending Hubtel checkout through BackendServer and reads
 * the resulting policy over HTTP. This Fill matches only numbered lines and can pass over fields.
 */
using System.Net.Http.Json;
using System.Text.Json;
using System.Text.RegularExpressions;
using MiroVio.Backend;
using Xunit;

namespace MiroVio.Tests
{
    // The buy jobs: a quote's "Buy now", signing in and the prompt to continue the purchase, the four buy forms and
    // their validators, the terms, and paying through the Hubtel checkout stand-in up to the policy in force.
    public class BuyTests
    {
        [Fact]
        public void AMotorQuoteIsBoughtAfterSigningInAndLeadsToPayment()
        {
            using var phone = new Phone();
            // Register creates the buyer with the password "secret1", which BuyNowAndSignIn later
            // signs in with.
            Register(phone);
            Quote(phone, "Motor", ("FULL NAME", "Ama Mensah"), ("CONTACT NUMBER", "0244123456"), ("EMAIL", "ama@example.com"),
                ("PRODUCT", "MOTOR COMPREHENSIVE"), ("VEHICLE USAGE", "PRIVATE INDIVIDUAL"), ("CURRENCY", "GHANA CEDIS"),
                ("VALUE OF VEHICLE", "60000"), ("START DATE", Day(5)), ("CUBIC CAPACITY", "Above 2000"), ("NUMBER OF SEATS", "5"),
                ("REGISTRATION YEAR", "2020"));
            BuyNowAndSignIn(phone, "Do you want to continue your Motor Policy purchase?");
            Assert.Contains("(BuyMotorPage)", phone.Screen);
            // The vehicle value from the quote must already be in the buy form.
            Assert.Contains("[entry] Value of vehicle: 60000", phone.Screen);
            // Switching to someone else and back to myself must fill the full name in again from
            // the signed-in user.
            phone.Tap("I am buying for someone else");
            phone.Tap("I am buying for myself");
            Assert.Contains("[entry] Full name: Ama Mensah", phone.Screen);

            Fill(phone, "Occupation", "Teacher");
            // The buyer is set under 18 to trigger the age check further down.
            Fill(phone, "DATE OF BIRTH", DateTime.Today.AddYears(-17).ToString("yyyy-MM-dd"));
            Fill(phone, "ID type", "GHANA CARD");
            Fill(phone, "ID number", "GHA-123456789-0");
            // With skip 1, the seats field below that caption is passed over, and 2020 goes into
            // the next field.
            Fill(phone, "Number of seats", "2020", 1);
            Fill(phone, "Registration number", "GR 1234-20");
            Fill(phone, "Chassis number", "JTDBR32E720012345");
            Fill(phone, "Vehicle make", "Toyota");
            Fill(phone, "Vehicle model", "Corolla");
            Fill(phone, "Body type", "SALOON");
            phone.Tap("[button] BUY NOW");
            // The terms check comes first, so the age error is not shown yet.
            Assert.Contains("[toast] Please read and accept the terms and conditions", phone.Screen);

            phone.Tap("I accept the terms and conditions");
            phone.Tap("[button] BUY NOW");
            // The age check must block the premium popup from opening.
            Assert.Contains("[toast] You must be 18 years and above to buy this policy", phone.Screen);
            Assert.DoesNotContain("popup", phone.Screen);

            Fill(phone, "DATE OF BIRTH", "1990-05-01");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("--- popup (PremiumDisplayPage) ---", phone.Screen);
            phone.Tap("[button] Buy now");
            // The sum insured from the quote, 60000, must show formatted as "60,000.00".
            AssertPaymentPage(phone, "Motor Comprehensive", "GHS", "60,000.00");
        }

        [Fact]
        public void ATravelQuoteIsBoughtAfterSigningInAndLeadsToPayment()
        {
            using var phone = new Phone();
            Register(phone);
            Quote(phone, "Travel", ("FULL NAME", "Ama Mensah"), ("EMAIL", "ama@example.com"), ("CONTACT NUMBER", "0244123456"),
                ("DATE OF BIRTH", "1990-05-01"), ("OCCUPATION", "Non-Worker"), ("DESTINATION TYPE", "EUROPE"), ("COUNTRY", "Germany"),
                ("START DATE", Day(10)), ("END DATE", Day(31)), ("CURRENCY", "EURO"));
            // Quote does not submit a Travel quote, so the caller answers this option and taps
            // Submit itself.
            phone.Tap("[ ] No");
            phone.Tap("[button] Submit");
            BuyNowAndSignIn(phone, "Do you want to continue your Travel Policy purchase?");
            Assert.Contains("(BuyTravelPage)", phone.Screen);
            Assert.Contains("[entry] Destination country: Germany", phone.Screen);

            Fill(phone, "Passport number", "G1234567");
            Fill(phone, "Passport issuing country", "Ghana");
            Fill(phone, "Citizenship", "Ghanaian");
            Fill(phone, "Address at destination", "Hauptstrasse 1, Berlin");
            Fill(phone, "Phone number at destination", "00491511234567");
            Fill(phone, "Beneficiary", "Kofi Mensah");
            // This number has 9 digits, one too few for the beneficiary phone rule.
            Fill(phone, "Beneficiary phone number", "024412345");
            Fill(phone, "Relationship with beneficiary", "Brother");
            phone.Tap("I have entered accurate information");
            phone.Tap("I accept the terms and conditions");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("[toast] ' Beneficiary Phone Number' must be between 10 and 20 characters. You entered 9 characters.", phone.Screen);

            Fill(phone, "Beneficiary phone number", "0244123457");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("--- popup (TravelPremiumDisplayPage) ---", phone.Screen);
            // The loading indicator must be gone once the popup opens.
            Assert.DoesNotContain("[loading]", phone.Screen);
            phone.Tap("[button] Buy now");
            // The expected sum insured of 30,000.00 EUR was not entered in the quote fields.
            AssertPaymentPage(phone, "Travel", "EUR", "30,000.00");
        }

        [Fact]
        public void APersonalAccidentQuoteIsBoughtAfterSigningInAndLeadsToPayment()
        {
            using var phone = new Phone();
            Register(phone);
            QuotePersonalAccident(phone);
            // The currency picked in the quote must carry over into the buy form.
            Assert.Contains("[picker] Currency: GHANA CEDIS", phone.Screen);
            // A 9-digit number breaks the rule of exactly 10 characters.
            Fill(phone, "Phone number", "024412345");
            phone.Tap("I accept the terms and conditions");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("[toast] 'Phone Number' must be 10 characters in length. You entered 9 characters.", phone.Screen);

            Fill(phone, "Phone number", "0244123456");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("--- popup (PremiumDisplayPage) ---", phone.Screen);
            phone.Tap("[button] Buy now");
            AssertPaymentPage(phone, "Personal Accident", "GHS", "50,000.00");
        }

        [Fact]
        public void AHomeContentsQuoteIsBoughtAfterSigningInAndLeadsToPayment()
        {
            using var phone = new Phone();
            Register(phone);
            Quote(phone, "Home Owners", ("FULL NAME", "Ama Mensah"), ("CONTACT NUMBER", "0244123456"), ("EMAIL", "ama@example.com"),
                ("COVER", "Content"), ("CURRENCY", "GHANA CEDIS"), ("CONTENT VALUE", "40000"), ("START DATE", Day(5)),
                ("END DATE", Day(300)));
            BuyNowAndSignIn(phone, "Do you want to continue your Home owners policy purchase?");
            Assert.Contains("(BuyHomeOwnersPage)", phone.Screen);
            Assert.Contains("[picker] Currency: GHANA CEDIS", phone.Screen);
            // Switching to someone else and back must fill the full name in again.
            phone.Tap("I am buying for someone else");
            phone.Tap("I am buying for myself");
            Assert.Contains("[entry] Full name: Ama Mensah", phone.Screen);
            // A lone "." in the value must not put an "[error]" line on screen, and the real value
            // is typed back right after.
            Fill(phone, "CONTENT VALUE", ".");
            Assert.DoesNotContain("[error]", phone.Screen);
            Fill(phone, "CONTENT VALUE", "40000");

            Fill(phone, "Address", "12 Ring Road, Accra");
            Fill(phone, "Occupation", "Teacher");
            Fill(phone, "Location of the building", "East Legon, Accra");
            Fill(phone, "Description of the contents", "Furniture and electronics");
            phone.Tap("I accept the terms and conditions");
            phone.Tap("[button] BUY NOW");
            // Every other field is filled, so the only thing missing is the list of contents.
            Assert.Contains("[toast] Please provide a list of the contents", phone.Screen);

            Fill(phone, "List of the contents", "Sofa, television, fridge");
            phone.Tap("[button] BUY NOW");
            Assert.Contains("--- popup (PremiumDisplayPage) ---", phone.Screen);
            phone.Tap("[button] Buy now");
            AssertPaymentPage(phone, "Home Owners", "GHS", "40,000.00");
        }

        [Fact]
        public void TheTermsOpenFromABuyPageAndClose()
        {
            using var phone = new Phone();
            Register(phone);
            QuotePersonalAccident(phone);
            phone.Tap("Read the terms and conditions");
            Assert.Contains("--- popup (TermsAndConditionsPage) ---", phone.Screen);
            Assert.Contains("Terms of Use", phone.Screen);

            // The close button is tapped by the name of its image.
            phone.Tap("(close2.png)");
            Assert.DoesNotContain("popup", phone.Screen);
            Assert.Contains("(BuyPersonalAccidentPage)", phone.Screen);
        }

        [Fact]
        public void APolicyIsPaidAtTheCheckoutConfirmedAndInForce()
        {
            using var phone = new Phone();
            // The account's uuid identifies the customer when the policy is read at the end.
            int user = Register(phone);
            QuotePersonalAccident(phone);
            phone.Tap("I accept the terms and conditions");
            // BUY NOW opens the premium popup, and its "Buy now" opens the payment page.
            phone.Tap("[button] BUY NOW");
            phone.Tap("[button] Buy now");
            decimal premium = Premium(phone);
            // Delivery adds GHS 20 to the premium, so a premium of 150 would read 170.
            Fill(phone, "Choose option", "Delivery");
            Assert.Contains("[toast] Delivery charge is GHS 20", phone.Screen);
            Assert.Equal(premium + 20, Premium(phone));
            Fill(phone, "Address", "12 Ring Road, Accra");
            // This taps the numbered item right after the line holding "Agent", before "Select
            // agent" is filled.
            phone.Do($"tap {phone.Number("Agent") + 1}");
            Fill(phone, "Select agent", "Kwame Mensah");

            phone.Tap("[button] Pay Now");
            Assert.Contains("--- popup (OnlinePaymentInfoPage) ---", phone.Screen);
            phone.Tap("CONTINUE");
            // Exactly one checkout must be pending, and its id must appear in the URL shown in the
            // web view.
            string checkout = Assert.Single(BackendServer.PendingCheckouts());
            Assert.Contains("[web] " + phone.Server + "hubtel/checkout/" + checkout, phone.Screen);

            // Confirming before the checkout is paid must report that payment is not complete.
            phone.Tap("[button] Confirm");
            Assert.Contains("Payment is still not completed.", phone.Screen);
            phone.Tap("OK");

            BackendServer.MarkCheckoutPaid(checkout);
            phone.Tap("[button] Confirm");
            Assert.Contains("--- popup (PaymentSummaryPage) ---", phone.Screen);
            // The policy number must match this pattern, with two digit groups of 4 and 6 digits.
            Assert.Matches(@"PA01/EPORT/\d{4}/\d{6}", phone.Screen);
            Assert.Contains("Personal Accident", phone.Screen);
            // The receipt must go out as an SMS, not only by mail.
            Assert.Contains(BackendServer.Outbox(), m => m.Channel == "sms" && m.Text.StartsWith("SOLRALIX INSURANCE PREMIUM PAYMENT RECEIPT"));

            phone.Tap("FINISH");
            Assert.Contains("(DashboardPage)", phone.Screen);
            Assert.DoesNotContain("popup", phone.Screen);
            // The customer's first policy must show state "E", delivery "Y" because Delivery was
            // chosen, and referral "AGT001" from the agent picked.
            JsonElement policy = Get(phone, $"eportalbackend/api/policy/customer/{user}")[0];
            Assert.Equal("E", policy.GetProperty("PH_TXT_STATE").GetString());
            Assert.Equal("Y", policy.GetProperty("PH_DELIV_YN").GetString());
            Assert.Equal("AGT001", policy.GetProperty("PH_REFERAL").GetString());
        }

        private static void QuotePersonalAccident(Phone phone)
        {
            // Three tests share this path, and it always ends on the Personal Accident buy page.
            Quote(phone, "Personal Accident", ("FULL NAME", "Ama Mensah"), ("CONTACT NUMBER", "0244123456"), ("EMAIL", "ama@example.com"),
                ("TYPE OF WORK", "Clerical"), ("SUM INSURED", "50000"), ("CURRENCY", "GHANA CEDIS"), ("START DATE", Day(5)),
                ("END DATE", Day(300)));
            BuyNowAndSignIn(phone, "Do you want to continue your Personal Accident policy purchase?");
            Assert.Contains("(BuyPersonalAccidentPage)", phone.Screen);
        }

        // A visitor's quote from the product popups on the landing page; a travel quote is submitted by the caller.
        private static void Quote(Phone phone, string product, params (string Caption, string Value)[] fields)
        {
            // The product is tapped on the landing page, and "Get a quote" is then tapped in the
            // popup it opens.
            phone.Tap("[tap] " + product);
            phone.Tap("[button] Get a quote");
            foreach ((string caption, string value) in fields)
            {
                Fill(phone, caption, value);
            }
            if (product != "Travel")
            {
                phone.Tap("[button] Submit");
            }
        }

        // "Buy now" on the premium popup, signing in, and "YES" to the prompt to continue the purchase.
        private static void BuyNowAndSignIn(Phone phone, string prompt)
        {
            phone.Tap("[button] Buy now");
            Fill(phone, "EMAIL/PHONE NO.", "ama@example.com");
            // "secret1" is the password Register sets.
            Fill(phone, "PASSWORD", "secret1");
            phone.Tap("[button] Sign In");
            Assert.Contains(prompt, phone.Screen);
            phone.Do("answer YES");
        }

        private static void AssertPaymentPage(Phone phone, string product, string currency, string sumInsured)
        {
            Assert.Contains("(PaymentPage)", phone.Screen);
            // Any alert still on screen means the move to payment went wrong.
            Assert.DoesNotContain("[alert]", phone.Screen);
            // The numbered lines must run: product, PREMIUM, currency, then any text, then the
            // currency again and the sum insured. For example, "3. Travel 4. PREMIUM 5. EUR … 9.
            // EUR 10. 30,000.00".
            Assert.Matches($@"\d+\. {product}\s+\d+\. PREMIUM\s+\d+\. {currency}\s[\s\S]*\d+\. {currency}\s+\d+\. {sumInsured}\s", phone.Screen);
            Assert.Contains("[picker] Choose option: Self pickup", phone.Screen);
        }

        // The field on the line holding the caption (a placeholder or picker title), else the first one below it;
        // skip passes over that many fields first.
        private static void Fill(Phone phone, string caption, string value, int skip = 0)
        {
            string[] lines = phone.Screen.Split('\n');
            // Only numbered lines count as the caption line, so the caption in plain text is not
            // matched. A missing caption gives -1, and Skip(-1) searches from the top.
            int at = Array.FindIndex(lines, line => Regex.IsMatch(line, @"^\s*\d+\. ") && line.Contains(caption));
            Match field = lines.Skip(at).Select(line => Regex.Match(line, @"^\s*(\d+)\. \[(entry|editor|date|picker)\]"))
                .Where(match => match.Success).Skip(skip).First();
            string kind = field.Groups[2].Value;
            string verb = kind == "date" ? "date" : kind == "picker" ? "pick" : "type";
            phone.Do($"{verb} {field.Groups[1].Value} {value}");
        }

        private static decimal Premium(Phone phone)
        {
            // The number after PREMIUM and GHS is read, commas included. decimal.Parse's default
            // style accepts them as thousands separators under the current culture.
            return decimal.Parse(Regex.Match(phone.Screen, @"PREMIUM\s+\d+\. GHS\s+\d+\. ([\d,.]+)\s").Groups[1].Value);
        }

        private static string Day(int days)
        {
            // Day(5) is five days from today, in the "yyyy-MM-dd" form the date fields are filled
            // with.
            return DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");
        }

        private static int Register(Phone phone)
        {
            using var http = new HttpClient();
            var user = new { firstName = "Ama", lastName = "Mensah", phoneNumber = "0244123456", email = "ama@example.com", password = "secret1", birthDate = "1990-05-01", gender = "F" };
            HttpResponseMessage response = http.PostAsync(phone.Server + "authserver/api/account/register", JsonContent.Create(user)).Result;
            // The uuid is read from data.uuid in the registration reply.
            return response.Content.ReadFromJsonAsync<JsonElement>().Result.GetProperty("data").GetProperty("uuid").GetInt32();
        }

        private static JsonElement Get(Phone phone, string path)
        {
            using var http = new HttpClient();
            // .Result blocks until the JSON body has been read.
            return http.GetFromJsonAsync<JsonElement>(phone.Server + path).Result;
        }
    }
}
